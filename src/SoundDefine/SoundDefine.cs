using UnityEngine;

namespace SoundDefine
{
	/// <summary>
	/// Title is pinned to 0 and the rest count up from it, so moving a member renumbers every cue
	/// after it; None = -1 means no music.
	/// </summary>
	public enum BGM : short
	{
		None = -1,

		/// <summary>
		/// Title is also played by the tutorial, so removing it would break that scene.
		/// </summary>
		Title = 0, // チュートリアルで使っていたので削除しないように

		//	追加BGM
		WorldSelect,        //	ワールドマップ
		ScenarioDefault,    //	物語通常
		ScenarioGood,       //	物語GOOD(ハッピーエンド)
		ScenarioBad,        //	物語BAD(バッドエンド)

		//	ステージBGM
		World01,            //	西の都　　アレスタ
		World02,            //	東の都　　セネト
		World03,            //	北の都　　ボレアラ
		World04,            //	南の都　　メディーナ
		World05,            //	山村　　　ラドメ
		World06,            //	森の村　　ロアン
		World07,            //	海の町　　シェンド
		World08,            //	ハテノ島　アスレイ
		World09,            //	コスモ　　コスモ
		World10,            //	未定

		BonusStage,         //	ボーナスステージ

		//	ボーナスゲットBGM
		BonusGetBlank,      //	ブランク(その他)
		BonusGetSuper,      //	スーパー
		BonusGetHyper,      //	ハイパー

		TresureSlot,        //	レアスロットステージ
		TresureSlotS,       //	レアスロットステージ
		TresureSlotHit,     //	レアスロットCHガチャボタンが押せる、レバーが引ける演出
		TresureSlotBlank,   //	レアスロットブランク演出
		BattleEnemy,        //	バトルステージ(通常戦闘)
		BattleBoss,         //	バトルステージ(ボス戦闘)
		Result,             //	リザルト

		// ガチャ音楽
		FriendGacha,		//	フレンドガチャ
		StoneGacha,			//	石ガチャ
		NewGacha,			//	新ガチャ（＋２ガチャ）

		Max,

		// Other names that the game's files use for the cues above.
		TITLE = Title,
		RESULT = Result,
		BATTLE_BOSS = BattleBoss,
		BATTLE_ZAKO = BattleEnemy,

		// Cues that the files name but the sound data here does not hold: they play nothing.
		BGM_MYPAGE = Max + 1,
		BGM_SHOP,
		FRIEND_MENU,
		GACHA_MENU,
		LIST,
		JP_TITLE,
		JP_TITLE_S,
		MapBigBonus,
		MapJackpotStage,
		MapTrueBigBonus,
	};

	/// <summary>
	/// Values count up from None = -1, so ShortDeterm is 0; the trailing number comments state the
	/// value and only hold while no member is inserted above them.
	/// </summary>
	public enum SE : short
	{
		None = -1,

		ShortDeterm, //0

		Cancel, //1

		Select, //2

		PageSend, //3

		RotateRoulette, //4

		SugorokuStart, //5

		RouletteValuePopup, //6

		RouletteGetSkillC, //7

		Walking, //8

		MassPositive, //9

		MassNegative, //10

		TresureSlotStop, //11

		TresureSlotSStop, //12

		Se013, //13

		Se014, //14

		Se015, //15

		StockSoulGet, //16

		StockSoulNoGet, //17

		Damage, //18

		DamageInvalid, //19

		/// <summary>
		/// Death has no number comment; counting on from Damage at 18, it is 20.
		/// </summary>
		Death,

		DeathInvalid,

		LeaderSkillUsed, //北

		NoGoal, //南

		BattleEnemy,

		BattleBossStart,

		BattleSword,

		SkillLock, //西

		UsedAttackSkill, //東

		MotionAttackSkill, //東

		UsedHealSkill, //西

		MotionHealSkill, //西

		UsedOtherSkill, //北

		MotionOtherSkill, //北

		EnemyAttack,

		UsedEnemySkill,

		MotionEnemySkill,

		BossAttack,

		UsedBossSkill,

		MotionBossSkill,

		EnemyDead,

		BossDead,

		GameOver,

		// ダメージ音
		DamageLarge,            // 多い
		DamageMedium,           // 中くらい
		DamageSmall,            // 少ない

		WarpIn,
		WarpOut,
		FirstStageClear,
		LevelUpUser,
		LevelUpCard,
		TresureBoxOpen,

		/// <summary>
		/// The //52 and //54 markers agree with counting on from Se013 at 13, so adding a member
		/// earlier would make them stale.
		/// </summary>
		CardGrowSuccess, //52
		GrowLevelUp,

		CardEvolutionSuccess, //54
		EvolutionLevelUp, //55

		ParamUp,

		GachaAvobeRare,
		GachaBelowRare,

		Wing,

		CardSell,
		SoulTrade,

		LoginBonus,

		SkillCShine,

		/// <summary>
		/// MemberSelect is 64 by position; value comments after it are absent, so count from here.
		/// </summary>
		MemberSelect, // 64
		GachaJewel,
		GachaWingOpen1,
		GachaWingClose,

		GachaKelCutin,

		GachaCharaCommon,
		GachaWingOpen2,

		GachaBeat1,
		GachaBeat2,

		SpecialSkill0,      //広域
		SpecialSkill1,      //単体

		Attack_Fire,        //火属性攻撃
		Attack_Water,       //水属性攻撃
		Attack_Wood,        //木属性攻撃
		Attack_Shine,       //光属性攻撃
		Attack_Dark,        //闇属性攻撃

        Heal_S,             //スキル回復小
        Heal_M,             //スキル回復中
        Heal_L,             //スキル回復大
		Heal_HpBar,			//HPバー自然回復
		Heal_Magic,			//魔法陣自然回復

		MissUp,				//ミスウップ
		AttackUp,			//あたっくあっぷー
		AttackDown,			//あたっけんらくー

		TrapClose,			//ワナクローズ
		RoundChange,		//周回数変化

		EvolutionMagic,		//進化魔法陣
		DoorAppear,			//扉登場
		DoorOpen,			//扉開く

		Se093,				//合成ゲージMAXの音

		GetStockCard,		//マッチング演出/助っ人ページリソース

		/// <summary>
		/// Max is one past the last cue, so it equals the number of sound effects and can size a
		/// lookup array.
		/// </summary>
		Max,

		// Other names that the game's files use for the cues above.
		SE_SYS_DECIDE = ShortDeterm,
		DECIDE_SOUND = ShortDeterm,
		Decide = ShortDeterm,
		TOUCH_DECIDE = ShortDeterm,
		SE_MENU_KETTEI = ShortDeterm,
		SE_SYS_KETTEI_DECIDE = ShortDeterm,
		SE_DICISION3 = ShortDeterm,
		SE_Decision_Item = ShortDeterm,
		OK = ShortDeterm,
		BUTTON = ShortDeterm,
		SE_BUTTON = ShortDeterm,
		ButtonPush = ShortDeterm,
		TAP_SYSTEM_SE = ShortDeterm,
		TOUCH = ShortDeterm,
		SE_08_Button = ShortDeterm,
		BUTTON_NEXT_SE = ShortDeterm,
		CANCEL = Cancel,
		CANCEL_SOUND = Cancel,
		SE_09_Button_cancel = Cancel,
		SE_CURSOR = Select,
		SE_GAME_SELECT = Select,
		SE_Menu = Select,
		WALK = Walking,

		// Cues that the files name but the sound data here does not hold: they play nothing.
		SYS_SE_DECIDE = Max + 1,
		AbsorbSkill07,
		Actor_Damage,
		Actor_Miss,
		AtkUpEffect07,
		BATTLE_GOAL,
		BONUS_GATE_SHUTTER_CLOSE,
		BONUS_GATE_SHUTTER_OPEN,
		BTL_Rush_01,
		BattleEncount,
		CRITICAL_0,
		CRITICAL_BOSS,
		CRITICAL_EX12,
		CUTIN,
		EVENT_EVASION,
		Effect_Ubattari_02,
		GACHA_EXECUTE,
		GOAL_CHARA_FANFARE,
		MAP_SE_209,
		MAP_SE_211,
		MAP_SLOT_CUTIN,
		MapBossAppear,
		MapGetStockSoul,
		MapGetStockSoulEx,
		SE6001,
		SE6011,
		SE_028,
		SE_050,
		SE_060,
		SE_COM_BOX_SHINE,
		SE_MAP_ROULE_ATK,
		SE_1094_REELTIME_S,
		SE_278,
		SE_6059_CSP,
		SE_6060_CSP,
		SE_6069_CSP,
		SE_6073_CSP,
		SE_6074_CSP,
		SE_6075_CSP,
		SE_6081_CSP,
		SE_6082_CSP,
		SE_63_MapBombShine,
		SE_CHARA_IN,
		SE_CMN_MENU_CLOSE,
		SE_CMN_MENU_ON,
		SE_COMMON_START,
		SE_GAC_BLUR_1,
		SE_JEITYO_G,
		SE_JEITYO_MIKATA,
		SE_JEITYO_TEKI,
	};
}
