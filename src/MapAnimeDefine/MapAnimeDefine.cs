using UnityEngine;

namespace MapAnimeDefine {
	/// <summary>
	/// 色定義
	/// </summary>
	public enum LithographColor
	{
		Red		= 0,
		Blue,
		Yellow,
		Green,
		Purple
	};

	/// <summary>
	/// マップ演出の削除タイプ
	/// </summary>
	public enum DeleteType : byte
	{
		/// <summary>
		/// 通常削除
		/// </summary>
		Def = 0x00,
		
		/// <summary>
		/// フェードアウトして削除
		/// </summary>
		FadeOut
	};

	/// <summary>
	/// 演出で浮かび上がるアイコンの種類
	/// </summary>
	public enum EffectIconType : int
	{
		/// <summary>
		/// Groups start at fixed values so one group growing cannot shift another: 0–12, 50–54,
		/// 55–59, 70–83, 100–102, 150.
		/// </summary>
		None = -1,

		//アイコン小
		Exp = 0,
		Medal,
		Skill,
		Attack,
		HpUp,
		EventPoint,
		Orb,
		Lithograph_0,
		Lithograph_1,
		Lithograph_2,
		Lithograph_3,
		Lithograph_4,
		Damage,

		//アイコン大
		TresureBoxRed = 50,
		TresureBoxBlue,
		TresureBoxSilver,
		TresureBoxBlack,
		TresureBoxRainbow,

		//キャラ箱
		CharaBoxRed = 55,
		CharaBoxWhite,
		CharaBoxGold,
		CharaBoxBlack,
		CharaBoxRainbow,

		RouletteSub = 70,
		RouletteAdd,
		TicketR7,
		TicketB7,
		TicketOrb,
		TicketChgRate,
		Soul,
		MagicStone,
		AncientDocOfLife,
		AncientDocOfPower,
		HpHeal30,
		HpHeal50,
		HpHeal100,
		HpHeal,

		PositivePt = 100,	//正のP
		NegativePt,			//負のP
		Percentage,			//パーセンテージ表示

		//バトル用
		Dead = 150,
		/// <summary>
		/// 151 is left unassigned.
		/// </summary>
		Evasion = 152,

		Max = 200,

		/// <summary>
		/// SkillMax sits above Max.
		/// </summary>
		SkillMax = 202
	};
}
