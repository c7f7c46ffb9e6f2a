using UnityEngine;

namespace MapDefine
{
	/// <summary>
	/// Define value.
	/// </summary>
	public static class DefineValue
	{
		/// <summary>
		/// The non scree n_ WIDTH.
		/// </summary>
		public const float screenWidth 		= 640.0f;
		
		/// <summary>
		/// The screen height.
		/// </summary>
		public const float screenHeight		= 960.0f;
		
		/// <summary>
		/// The mass width.
		/// </summary>
		public const float massWidth		= 128.0f;
		
		/// <summary>
		/// The mass height.
		/// </summary>
		public const float massHeight		= 64.0f;
		
		/// <summary>
		/// The camera move speed.
		/// </summary>
		public const float cameraEffectMoveSpeed 	=  10.0f;
		
		/// <summary>
		/// The uI menu move speed.
		/// </summary>
		public const float uiMenuMoveSpeed			=  3000.0f;
		
		/// <summary>
		/// The MAP_ FILE_ PATH
		/// </summary>
		public const string MAP_BINARY_DATA_PATH		= "bin/Map/";

		/// <summary>
		/// Map: stage file path.
		/// </summary>
		public const string 	MAP_STAGE_BIN_PATH	= "bin/Map/";

		/// <summary>
		/// Map: BG texture bin file path.
		/// </summary>
		public const string	MAP_BG_IMAGE_PATH = "bin/Map/";


	
		public const float MAP_POPUP_MENU_DEPTH_Z	= -20.0f;
	}


	/// <summary>
	/// Map camera id.
	/// </summary>
	public enum MapCameraId : byte
	{
		/// <summary>
		/// マップメインのカメラ
		/// </summary>
		MapMain = 0x00,
		/// <summary>
		/// 最大
		/// </summary>
		Max
	}

	/// <summary>
	/// -1 means no move; 0 to 3 run up, left, down, right.
	/// </summary>
	public enum MoveDirect
	{
		None	= -1,
		Up		= 0,
		Left	= 1,
		Down	= 2,
		Right	= 3
	}

	/// <summary>
	/// Max equals the number of slot types.
	/// </summary>
	public enum SlotType : byte {
		Tresure = 0,
		JP = 0 + 1,

		Max = JP + 1
	}

	/// <summary>
	/// Treasure box type.
	/// </summary>
	public enum TresureBoxType : byte {
		Red = 0,
		White,
		Gold,
		Black,
		Rainbow,
		/// <summary>
		/// Max equals the number of box types, 5.
		/// </summary>
		Max
	}

	/// <summary>
	/// Map NGUI panel depth.
	/// </summary>
	public enum NGUIPanelDepth : ushort
	{
		FadeBack			= 0,
		MenuUI,						//UI Root (2D)
		SlotUI,
		BonusUI,
		FadeForward,
		MainMenuPopup,				//UI Root (fit)
		MainMenuPopupScroll,		//UI Root (fit)
		Adv,
		DialogMenuPopup,			//UI Root (fit)
		FadeDebug,

		/// <summary>
		/// Fixed at 100 so adding depths above it cannot shift it.
		/// </summary>
		FadeTop = 100
	}

	public enum CharactorType : byte {
		Player = 0,		//味方キャラ
		Enemy = 0 + 1	//敵キャラ
	};

	/// <summary>
	/// A signed type so Init can be -1.
	/// </summary>
	public enum CharactorStatus : short {
		Init = -1,		//初期化中
		Neutral = 0,	//基本状態
		Walk = 0 + 1,	//歩行中
		Damage = 0 + 2,	//ダメージを受けている
		LevelUp = 0 + 3	//LevelUp中
	}
	
	/// <summary>
	/// Render layer.
	/// </summary>
	public enum RenderLayer : int
	{
		MapBg = 0,
		MapMass = 1,
		MapChar = 5000,
		MapCharMax = 6000,
		/// <summary>
		/// MapCharMax and MapGuide share 6000, so characters span 5000 up to the guide's layer.
		/// </summary>
		MapGuide = 6000,
		MapEffect = 6001,
		MapBattleBg = 6002,
		MapBattleEffect = 6003,
		MAX,
	}
	
	//マップ上のイベント宝箱のアイコン 4文字列に簡略化するために使用
	public enum MapEventItemType : ushort
	{
		Coin = 0,
		Exp,
		TresureBoxRed,
		TresureBoxBlue,
		TresureBoxSilver,
		/// <summary>
		/// Tied to TresureBoxSilver, giving 5, so it stays right after it.
		/// </summary>
		EventPoint = TresureBoxSilver+1
	};
}
