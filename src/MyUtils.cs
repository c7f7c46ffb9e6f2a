/*
 * Static helpers that load Resources assets and attach them to GameObjects, reparent transforms
 * and pick a weighted random index. The sprite overloads chain: the GameObject overload ensures a
 * SpriteRenderer, then the renderer overload loads the whole sheet with getSprites and picks one
 * entry with searchSprite. Missing arguments or failed lookups return null, false or 0 rather than
 * throwing.
 */
using UnityEngine;

public static class MyUtils
{
	/// <summary>
	/// プレハブをロードしてGameObjectを生成する
	/// </summary>
	/// <param name="filename">ファイル名</param>
	/// <param name="path">プレハブファイルのパス</param>
	/// <returns>生成したGameObject</returns>
	public static GameObject loadResourcePrefab(string filename, string path = "Prefab")
	{
		// The resource key is path and filename joined by a slash, so the defaults give e.g.
		// "Prefab/Option/NameInput"; a missing asset yields null and nothing is instantiated.
		Object obj = Resources.Load(path + "/" + filename);
		if (obj == null) {
			return null;
		}
		return (GameObject)GameObject.Instantiate(obj);
	}

	/// <summary>
	/// アニメーションを付加する
	/// </summary>
	/// <param name="gObj">ゲームオブジェクト</param>
	/// <param name="filename">アニメーションファイル名</param>
	/// <return>成否</param>
	public static bool addAnimatorComponent(GameObject gObj, string filename)
	{
		if (gObj == null || string.IsNullOrEmpty(filename)) {
			return false;
		}
		RuntimeAnimatorController animator = Resources.Load<RuntimeAnimatorController>(filename);
		if (animator == null) {
			return false;
		}
		// An existing Animator is reused and only its controller replaced; one is added only when
		// absent.
		Animator animation = gObj.GetComponent<Animator>();
		if (animation == null) {
			animation = gObj.AddComponent<Animator>();
		}
		animation.runtimeAnimatorController = animator;
		return true;
	}

	/// <summary>
	/// スプライトを付加する
	/// </summary>
	/// <param name="gObj">ゲームオブジェクト</param>
	/// <param name="filename">スプライトファイル名</param>
	/// <param name="spritename">スプライト名</param>
	/// <return>Spriteの配列をかえす。指定できなかった場合はnullをかえす。</param>
	public static Sprite[] addSpriteRenderComponent(GameObject gObj, string filename, string spritename)
	{
		if (gObj == null) {
			return null;
		}
		// The renderer is added before the sprite lookup, so it stays on the object even when the
		// lookup later returns null.
		SpriteRenderer renderer = gObj.GetComponent<SpriteRenderer>();
		if (renderer == null) {
			renderer = gObj.AddComponent<SpriteRenderer>();
		}
		return addSpriteRenderComponent(renderer, filename, spritename);
	}

	/// <summary>
	/// スプライトを付加する
	/// </summary>
	/// <param name="gObjRenderer">ゲームオブジェクトのSpriteRendererインスタンス</param>
	/// <param name="filename">スプライトファイル名</param>
	/// <param name="spritename">スプライト名</param>
	/// <return>Spriteの配列をかえす。指定できなかった場合はnullをかえす。</param>
	public static Sprite[] addSpriteRenderComponent(SpriteRenderer gObjRenderer, string filename, string spritename)
	{
		if (gObjRenderer == null || string.IsNullOrEmpty(filename) || string.IsNullOrEmpty(spritename)) {
			return null;
		}
		Sprite[] sprites = getSprites(filename);
		Sprite select = searchSprite(sprites, spritename);
		if (select == null) {
			return null;
		}
		gObjRenderer.sprite = select;
		// The whole loaded sheet is returned, not just the chosen sprite; when no name matches,
		// null comes back and the renderer's current sprite is left as it was.
		return sprites;
	}

	/// <summary>
	/// スプライトを取得する
	/// </summary>
	/// <param name="filename">スプライトシートファイル名</param>
	/// <return>Spriteの配列をかえす。指定できなかった場合はnullをかえす。</param>
	public static Sprite[] getSprites(string filename)
	{
		if (string.IsNullOrEmpty(filename)) {
			return null;
		}
		return Resources.LoadAll<Sprite>(filename);
	}

	/// <summary>
	/// スプライトを配列から検索する
	/// </summary>
	/// <param name="sprites">スプライトの配列</param>
	/// <param name="spritename">スプライト名</param>
	/// <return>Spriteをかえす。見つからなかった場合はnullをかえす。</param>
	public static Sprite searchSprite(Sprite[] sprites, string spritename)
	{
		if (sprites == null || string.IsNullOrEmpty(spritename)) {
			return null;
		}
		Sprite select = null;
		foreach (Sprite sprite in sprites) {
			if (sprite == null) {
				continue;
			}
			// A sprite matches by its exact name or by the name plus ".png"; the first match in
			// array order wins and null entries are skipped.
			if (sprite.name.Equals(spritename) || sprite.name.Equals(spritename + ".png"))	{
				select = sprite;
				break;
			}
		}
		return select;
	}

	/// <summary>
	/// GameObject同士の親子関係設定
	/// </summary>
	/// <param name="parentTrans">親側のTransform</param>
	/// <param name="childTrans">子側のTransform</param>
	public static void setRelationShip(Transform parentTrans, Transform childTrans, bool fLayer = true)
	{
		if (parentTrans == null || childTrans == null) {
			return ;
		}
		// Assigning Transform.parent keeps the child's world pose and rewrites its local values,
		// so the old local position, rotation and scale are saved here and put back to keep them
		// relative to the new parent.
		Vector3 OldPos = childTrans.localPosition;
		Vector3 OldAngles = childTrans.localEulerAngles;
		Vector3 OldScale = childTrans.localScale;
		childTrans.parent = parentTrans;
		childTrans.localPosition = OldPos;
		childTrans.localEulerAngles = OldAngles;
		childTrans.localScale = OldScale;
		if (fLayer) {
			childTrans.gameObject.layer = parentTrans.gameObject.layer;
		}
	}

	/// <summary>
	/// レートテーブルに基づいたインデックスを出力する
	/// key : 出力対象の数
	/// value : 出力対象の数に対応するレート
	/// </summary>
	/// <param name="rateTable">レートテーブル</param>
	/// <return>成功時：インデックス最大値以下の値／失敗時：０</returns>
	public static int lottely(int[] rateTable)
	{
		if (rateTable == null) {
			return 0;
		}
		int cnt = rateTable.Length;
		// A null, empty or single-entry table yields index 0 without drawing a random number.
		if (cnt <= 1) {
			return 0;
		}
		int index;
		int totalRate = 0;
		// Negative rates are overwritten with 0 in the caller's own array before being summed.
		for (index = 0; index < cnt; index++) {
			if (rateTable[index] < 0) {
				rateTable[index] = 0;
			}
			totalRate += rateTable[index];
		}
		if (totalRate <= 0) {
			return 0;
		}
		// Random.Range with ints excludes the upper bound, so the draw is 0 to totalRate-1.
		// Example: rates {1,3,6} total 10; a draw of 0 returns 0, 1 to 3 return 1, and 4 to 9
		// return 2.
		int random = UnityEngine.Random.Range(0, totalRate);
		int sum = 0;
		for (index = 0; index < cnt; index++) {
			sum += rateTable[index];
			if (random < sum) {
				return index;
			}
		}
		return 0;
	}
}
