/*
 * Holds the icon numbering shared by the slot reels and loads their sprites from a slot sprite
 * sheet. The IconType values double as sprite names: getItemSlotReelSprites sorts the loaded
 * sprites by numeric name so that array index matches the value, and getItemSlotReelSprite finds
 * one sprite by the value as text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public struct MapReelData {
	//================================================
	// 図柄の指定
	//================================================
	public enum IconType : int{
		NoData			= -2,	// データなかった場合
		None			= -1,
		// 共通(Common.png)
		Medal			= 0,	// メダル
		Exp				= 1,	// 経験値
		TresureBoxRed	= 2,	// 宝箱(赤)
		TresureBoxSilver= 3,	// 宝箱(銀)
		TresureBoxGold	= 4,	// 宝箱(金)
		EventPoint		= 5,	// イベントポイント
		/// <summary>
		/// CommonMax, TresureSlotMax and JPSlotMax share values with Orb, Soul and Rotation, and
		/// ErrorItem shares 22 with TresureBoxBlack, so each pair cannot be told apart at run time.
		/// </summary>
		CommonMax		= 6,
		Orb				= 6,	// オーブ
		// リール(ItemSlot.png)
		Red7			= 7,	// リール(7)（赤）
		Blue7			= 8,	// リール(7)（青）
		Skill			= 9,	// スキル
		RecoverHP		= 10,	// HP回復（味方）
		HPUP			= 11,	// HPアップ
		ATKUP			= 12,	// ATKアップ
		Lithograph		= 13,	// 石壁画
		// ジャックポット(ItemSlot.png)
		TicketR7		= 14,	// ジャックポット抽選（減衰なし）
		TicketB7		= 15,	// ジャックポット抽選（減衰あり）
		TicketOrb		= 16,	// ジャックポット抽選（オーブ）
		TicketChgRate	= 17,	// 宝箱交換券
		TresureSlotMax	= 18,
		// 宝箱(ItemSlot.png)
		Soul			= 18,	// 魂
		MagicStone		= 19,	// 魔石
		AncientDocOfLife= 20,	// いにしえの書（生命）
		AncientDocOfPower=21,	// いにしえの書（力）
		TresureBoxBlack	= 22,	// 宝箱(闇)
		TresureBoxRainbow=23,	// 宝箱(虹)
		JPSlotMax		= 24,
		Rotation		= 24,	// その他高速回転
		Max				= 25,	// アイコンの数 (Rotation の次)
		JPRate10000		= 98,
		ErrorItem		= 22,	// エラー用アイテム
	};

	//================================================
	// リールスロット用アイコン取得
	//================================================
	private static int sortReelByName(Sprite c1, Sprite c2) {
		if(c1 == null || c2 == null) {
			return 0;
		}
		// Every sprite name must parse as an int, or int.Parse throws; null sprites compare as
		// equal.
		return int.Parse(c1.name) - int.Parse(c2.name);
	}

	public static Sprite[] getItemSlotReelSprites(string spriteFileName) {
		List<Sprite> getSprite = new List<Sprite>();
		getSprite.AddRange(MapResPath.instance.loadSprites(spriteFileName, MapResPath.ImageKind.Slot));
		getSprite.Sort(sortReelByName);

		Sprite[] getSprites = getSprite.ToArray();
		getSprite.Clear();
		getSprite = null;

		return getSprites;
	}
	public static Sprite getItemSlotReelSprite(string spriteFileName, MapReelData.IconType iconType) {
		if(spriteFileName == null) {
			return null;
		}

		// Finds the sprite by the enum value as text, for example JPRate10000 by the name 98.
		return MyUtils.searchSprite(MapResPath.instance.loadSprites(spriteFileName, MapResPath.ImageKind.Slot), ((int)iconType).ToString());
	}
}
