using UnityEngine;

public class BtlDefine {

	public static float RandamMin = 1.0f;

	public static float RandamMax = 1.0f;
	
	
	/// <summary>
	/// 攻撃演出別使用画像のIDだよ！
	/// prefab\Btl\Effect\DamageSkill***が***に入ることになるね！
	/// </summary>
	public enum GRAPHIC_ID
	{
		DUMMY = 0,
		ATK_FIRE,
		ATK_ICE,
		ATK_LEAF,
		ATK_LIGHT,
		ATK_DARK,
		ATK_NULL,
		ATK_FIRE_ALL,
		ATK_ICE_ALL,
		ATK_LEAF_ALL,
		ATK_LIGHT_ALL,
		ATK_DARK_ALL,
		ATK_NULL_ALL,
		HEAL_S,
		HEAL_M,
		HEAL_L,
		ABSORB,
		MISS_UP,
		ATK_UP_S,
		ATK_UP_M,
		ATK_UP_L,
		ATK_DOWN_S,
		ATK_DOWN_M,
		ATK_DOWN_L,
		POSITION
	}
	
	/// <summary>
	/// 状態以上のための管理用おかず
	/// </summary>
	public enum STATUS
	{
		MISS_UP = 0,	// ミスアップ
		ATK_UP,			// 攻撃アップ
		ATK_DOWN,		// 攻撃ダウン
		HEAL,			// HP回復
		POISON,			// 毒ダメージ
		ABSORB			// 吸収
		// 番号が前後する場合は確認するべし！
	}

	
	/// <summary>
	/// タイプに関する列挙型
	/// </summary>
	public enum TYPE {
		DUMMY = 0,	// ダミー
		ATK_UP,		// 攻撃アップ
		MISS_UP,	// ミスアップ
		ATK_DOWN,	// 攻撃ダウン
		POISON,		// 毒
		ABSORB,		// 吸収
		HEAL,		// 回復
		DAMAGE_ELEMENT,	// 属性ダメージ
		DAMAGE,		// ダメージ
		DAMAGE_ABSORB,	// ダメージ＆吸収
		DICE,		// サイコロ
		DAMAGE_ELEMENT_ONE,	// 属性ダメージ単体
		DAMAGE_ONE,	// ダメージ単体
		WITHSTAND,	// 根性
		ATK_MISS	// 直接攻撃
		
	};
		
	/// <summary>
	/// Yellow tint with components in the 0 to 1 range; 200/255 is about 0.78.
	/// </summary>
	public static Color SPEFF_SKILL_BLINLK_COLOR	= new Color( 200.0f / 255.0f, 200.0f / 255.0f, 0.5f );

}
