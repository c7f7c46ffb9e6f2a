/*
 * Counts shared users of a GameObject's animation: attach() adds this component on first use and
 * increments the count, and detach() decrements it, returning true only when the count falls from
 * one to zero.
 */
using UnityEngine;



/// <summary>
/// アニメ自動解放用の参照カウント
/// </summary>
public class MapAnimeAutoReleaseRefCount : MonoBehaviour
{
	int count = 0;

	public static void attach(GameObject gObj) {
		if (gObj == null) return;
		MapAnimeAutoReleaseRefCount anime = gObj.GetComponent<MapAnimeAutoReleaseRefCount>();
		if (anime == null) {
			anime = gObj.AddComponent<MapAnimeAutoReleaseRefCount>();
		}
		anime.add();
	}
	
	public static bool detach(GameObject gObj) {
		if (gObj == null) return false;
		MapAnimeAutoReleaseRefCount anime = gObj.GetComponent<MapAnimeAutoReleaseRefCount>();
		if (anime == null) return false;
		return anime.sub();
	}

	public void add() {
		count++;
	}

	/// <summary>
	/// Returns false when the count is already zero, so extra detach calls never drive it negative.
	/// </summary>
	public bool sub() {
		if (count <= 0) return false;
		--count;
		if (count > 0) return false;
		return true;
	}
}
