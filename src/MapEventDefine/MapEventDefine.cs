/*
 * Defines two integer enums for map squares, MapEventType and BaseMapChipIndex; no value in one is
 * derived from the other. MapEventType counts up from None = 0. Its two aliases reuse the value of
 * the member before them, so Max, 34, equals the number of distinct values. BaseMapChipIndex
 * starts at -1 and then jumps to 100.
 */
namespace MapEventDefine
{
	public enum MapEventType
	{
		None,
		Start,
		ItemSlot,						//アイテムスロット
		TresureSlot,					//レアスロットマス
		TresureSlotS,					//レアスロットマス
		JackPotStart,					//ジャックポットスロット開始
		Damage,							//ダメージ付与(アイテムスロットモード用)
		Heal,							//回復付与(アイテムスロットモード用)
		WarpIn,							//ワープ出現(アイテムスロットモード用)
		WarpOut,						//ワープ出口(アイテムスロットモード用)
		WarpBoth,						//ワープ入口＆出口(アイテムスロットモード用)
		GetMedal,						//メダル
		GetExp,							//経験値
		GetSkill,						//スキル取得
		UpStatus,						//ステータスアップ(?
		Roulette,						//ルーレット
		Spin,							//まわる
		Shop,                           // ショップマス
		Enemy,							//敵出現
		FollowWay,						//ルート変更
		BackWay,						//バックワープ変更
		EventPoint,						//イベントポイント
		TresureBox,						//宝箱
		GJP,							//グレートJPマス
		EXJP,							//エキストラJPマス
		UJP,							//アルティメットJPマス
		BlankJP,						//ブランクJPマス
		Trap,							//トラップ
		CharaBox,						//キャラBOX
		TresureSlotEvent,				//TSイベント
		/// <summary>
		/// Alias of TresureSlotEvent (29), not a new value; a switch cannot have case labels for
		/// both, and ToString may return either name.
		/// </summary>
		GetOrb = TresureSlotEvent,
		GetLithograph,      			//レリーフゲット
		GetTicket,          			//ガチャチケット
		InterruptEvent,     			//中断イベント
		/// <summary>
		/// Alias of InterruptEvent (32); Wall continues as 33, so aliases never shift the numbering
		/// that follows.
		/// </summary>
		Goal = InterruptEvent,          //ゴール
		Wall,							//壁
		Max
	};

	public enum BaseMapChipIndex
	{
		None = -1,
		Start = 0,
		Goal,
		HbonusBig,
		SbonusBig,

		/// <summary>
		/// Jumps to 100, leaving 4 to 99 unused; GetExp is 101 and each later member adds one.
		/// </summary>
		Default = 100,
		// Add
		GetExp,
		GetExpS,
		GetExpSS,
		GetMedal,
		GetMedalS,
		GetMedalSS,
		SkillGet,
		// ItemSlot
		TresureBox,
		TresureBoxS,
		TresureBoxSS,
		EventPoint,
		EventPointS,
		EventPointSS,
		SlotTresure,    // Tres
		SlotTresureS,   // Tres
		HpRecover,
		HpRecoverS,
		HpRecoverSS,
		HpUp,				// ATKだと...
		HpUpS,
		HpUpSS,
		AtkUp,				// ATKだと...
		AtkUpS,
		AtkUpSS,

		Enemy,


		Poison,
		PoisonS,
		PoisonSS,

		Spin,


		BlankJP,
		BlankJPS,
		BlankJPSS,
		GJP,
		EXJP,
		UJP,


		ZeldaRed,
		ZeldaBlue,
		ZeldaYellow,
		WallRed,
		WallBlue,
		WallYellow,

		/* 各ワーププレイヤー用に座標が決まっている為貼付け先を保障する */
		WarpIn0,
		WarpOut0,
		WarpIn1,
		WarpOut1,
		WarpIn2,
		WarpOut2,
		WarpIn3,
		WarpOut3,
		WarpIn4,
		WarpOut4,
		WarpIn5,
		WarpOut5,
		WarpIn6,
		WarpOut6,
		WarpBoth0,
		WarpBoth1,
		WarpBoth2,
		WarpBoth3,
		WarpBoth4,
		WarpBoth5,
		WarpBoth6,


		// Roulette
		RouletteAdd,
		RouletteSub,
		FollowWay,
		BackWay,

		/* 各ワーププレイヤー用に座標が決まっている為貼付け先を保障する */
		RouletteAdd1,
		RouletteAdd2,
		RouletteAdd3,
		RouletteAdd4,
		RouletteAdd5,
		RouletteAdd6,

		RouletteSub1,
		RouletteSub2,
		RouletteSub3,
		RouletteSub4,
		RouletteSub5,
		RouletteSub6,

		FollowWay1,
		FollowWay2,
		FollowWay3,
		FollowWay4,
		FollowWay5,
		FollowWay6,

		BackWay1,
		BackWay2,
		BackWay3,
		BackWay4,
		BackWay5,
		BackWay6,
		WallCloseRed,
		WallCloseBlue,
		WallCloseYellow,

		// 新規TresureBox
		TresureBoxBlack,	//	黒宝箱
		TresureBoxRainbow,	//	虹宝箱

		CharaBoxRed,		//キャラBOX赤
		CharaBoxWhite,		//キャラBOX白
		CharaBoxGold,		//キャラBOX金
		CharaBoxBlack,      //キャラBOX黒
		CharaBoxRainbow,    //キャラBOX虹

		/// <summary>
		/// Max is 201; because numbering jumps to 100, it is not a member count.
		/// </summary>
		Max,
	}
}
