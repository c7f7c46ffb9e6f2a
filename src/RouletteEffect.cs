using UnityEngine;

/// <summary>
/// バトルルーレットの攻撃演出の設定。EffectInfos はシーンで設定される、一回の攻撃で出す演出 (マスごと) の並び。
/// </summary>
public class RouletteEffect : SingletonMonoBehaviour<RouletteEffect>
{
	public GameObject[] EffectInfos = new GameObject[0];
}
