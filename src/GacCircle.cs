using UnityEngine;

/// <summary>
/// ガチャ演出の魔法陣: GacGetEffect が持つ目印のコンポーネント (動きはアニメーション側)。
/// </summary>
public class GacCircle : MonoBehaviour {
}
