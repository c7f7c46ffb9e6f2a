/*==========================================================================================

・マップイベント ルーレット(扉開け、スキル盤面)

==========================================================================================*/
using UnityEngine;

public class BtlRoulette : RouletteTouchEvent3DManager 
{
	//=================================================
	// ルーレットの状態
	//=================================================
	public enum RouletteStateEnum
	{
		ROULETTERUN,
		ROULETTEIDLE,
	}

	//=================================================
	// メンバー変数
	//=================================================
	public int hitValue = -1;
	/// <summary>
	/// Latches once the wheel is seen rotating. Without it, RouletteRun would treat the still wheel
	/// on its first frame as a finished spin.
	/// </summary>
	private bool IsRotate;
	/// <summary>
	/// Set when a spin ends, and cleared by GetFinish.
	/// </summary>
	private bool Finish;
	private UIAnchor anchor;
	private int AnchorSin;
	private BoxCollider button;
	private StateMachine<RouletteStateEnum> RouletteState = new StateMachine<RouletteStateEnum>();
	private GameObject wakuobj;
	private bool isReversed;
	
	//=================================================
	// プロパティ
	//=================================================
	public bool GetIsRotate
	{
		get { return IsRotate; }
	}
	/// <summary>
	/// Set from outside to request a spin. RouletteIdle turns it into a change to ROULETTERUN and
	/// clears it, so one request starts one spin.
	/// </summary>
	public bool Isidle{ get; set; }
	
	//=================================================
	// ルーレットのタップ可否の切り替え
	//=================================================
	public void SetCllider(bool set)
	{
		// Toggles both the wheel's own collider and the button collider.
		GetComponent<BoxCollider>().enabled = set;
		transform.FindChild("RotateParent").FindChild("RouletteButton").GetComponent<BoxCollider>().enabled = set;
	}

	public void SetColliderAllWays()
	{
		// Runs every Update, so the button collider follows the wheel's collider even if only the
		// wheel's collider was changed.
		button.enabled = GetComponent<BoxCollider>().enabled;
	}

	//=================================================
	// ルーレットの状態に対する振る舞いを登録
	//=================================================
	private void StateMake()
	{
		// The run state gets RouletteBegin, RouletteRun and RouletteEnd; the idle state gets only
		// an update method, and the machine starts in idle.
		RouletteState.Add(RouletteStateEnum.ROULETTERUN, RouletteBegin, RouletteRun, RouletteEnd);
		RouletteState.AddUpdate(RouletteStateEnum.ROULETTEIDLE, RouletteIdle);

		RouletteState.SetState(BtlRoulette.RouletteStateEnum.ROULETTEIDLE);
	}

	//=================================================
	// ルーレットの状態別関数
	//=================================================
	// 回転処理=========================================
	private void RouletteBegin()
	{
		//回転開始処理
		startTouch();
	}
	/// <summary>
	/// Reports the result only after rotation was seen and has then stopped.
	/// </summary>
	private void RouletteRun()
	{
		//回転中
		//回転していたら
		if(action.isRotation())
		{
			//回転中フラグを立てる
			IsRotate = true;
		}
		//回転がストップしたら
		if(IsRotate==true && action.isRotation()==false)
		{
			//ルーレットのストップした値を取得しておく
			int value = action.getStopValue();
			// Maps the raw stop index to the id of the part drawn there, so the result matches
			// what is shown after parts have been moved.
			value = draw.getPartsId(value);	// ピース移動時は、ピースのずれが発生するので見た目上の値になるようにしたバージョン
			hitValue = value;
			
			//回転中のフラグを折る
			IsRotate = false;
			// Finish stays set until GetFinish reads it in the idle state.
			Finish = true;
			
			//アイドル状態にする 
			RouletteState.SetState(RouletteStateEnum.ROULETTEIDLE);
		}
	}
	private void RouletteEnd()
	{
		//回転終了
		endTouch();
	}
	
	// 状態切替=========================================
	private void RouletteIdle()
	{
		// Checked every frame while idle.
		if(Isidle)
		{
			RouletteState.SetState(RouletteStateEnum.ROULETTERUN);
			Isidle = false;
		}
	}
	
	// 終了検知
	public bool GetFinish()
	{
		// Returns true once per finished spin, and only while idle; a second call returns false
		// until the next spin ends.
		if(Finish && RouletteState.NowState==RouletteStateEnum.ROULETTEIDLE)
		{
			Finish = false;
			return true;
		}
		return false;
	}

	//=================================================
	// 監視関数
	//=================================================
	public override void Awake()
	{
		//アサイン
		anchor = gameObject.GetComponent<UIAnchor>();

		// ボタンカバー
		button = transform.FindChild("RotateParent").FindChild("RouletteButton").gameObject.GetComponent<BoxCollider>();

		// アンカー位置
		AnchorSin = 0;
		// Starts the anchor offset from angle 0; Move later slides it.
		anchor.pixelOffset.y = SingletonMonoBehaviour<Util>.Instance.sin(AnchorSin);
		
		//継承元Awake
		base.Awake();
		
		//状態マシン作成
		StateMake();

	}
	//プレイヤーが持っているスキルの絵柄を指定
	private void SetPlayerTexture()
	{
		//プレイヤーが保持しているスキルデータから、イベントキーを取り出して、各配置に対してセットしていく
		Texture2D tex = (Texture2D) Resources.Load("Image/Roulette/MapPiece");

		// Adds six parts from the MapPiece texture, passing each index 0 through 5 as both of its
		// first two numbers.
		for( int loop1 = 0 ; loop1 < 6 ; loop1 ++ )
		{
			//スキル盤面の数だけ設定する
			draw.AddParts( new RouletteParts( tex, loop1, loop1, 2, 3 ) );
		}
		tex = null;
		
		//見えている部分の数を指定する（変わることがないとはいえ、６で初期化していたので）
		if (action != null) {
						action.setDevisionCount (draw.getPartsNum ());
				}
	}
	
	//=================================================
	// 関数
	//=================================================
	public override void Start()
	{
		//継承元Start
		base.Start();
		
		// Called after base.Start so that the base set-up has run first.
		SetPlayerTexture();	//プレイヤーのカードの種類で、表示位置をずらす

		//============================
		//ルーレットの箇所にある６つのスキル用オブジェクト
		//============================

		//親オブジェクト取得
		GameObject collidersParent = GameObject.Find("RouletteSklColliders");
		GameObject cols = GameObject.Find("Colliders");
		GameObject spritesParent = GameObject.Find("Sprites");
		float degree = 0;

		SaveManager.SugorokuData.SkillInfo[] skillcard = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill;
		//スキルの数だけまわす
		for( int m = 0 ; m < 6 ; ++m )
		{
			//スキル用オブジェクト生成
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/BtlRouletteSklBtn"));
			obj.transform.parent = spritesParent.transform;
			obj.transform.localScale = new Vector3(1,1,1);
			//６角形に設置
			obj.transform.localPosition = new Vector3( SingletonMonoBehaviour<Util>.Instance.sin((int)degree)*120, SingletonMonoBehaviour<Util>.Instance.cos((int)degree)*120, 0);
			obj.transform.eulerAngles = new Vector3( 0, 0, 360-degree );
			// Each button is named by its index, "0" to "5".
			obj.name = m.ToString();
			
			//スプライトは非表示にしておく
			obj.GetComponent<UISprite>().enabled = false;
			
			
			// Six steps of 60 go once around the circle.
			degree += 60;
		}
		
		//見えている部分の数を指定する
		draw.setViewNumber(false);

		//部分タップを阻害
		GameObject.Find("BtlRoulette").transform.FindChild("RotateParent").FindChild("RouletteButton").GetComponent<RouletteButton>().setForcedBlinkOff(true);
	}
	
	private void Move()
	{
		// Stops sliding once the angle reaches 90.
		if(AnchorSin >= 90) return;

		//アンカーの位置を変更
		AnchorSin += 5;
		if(AnchorSin >= 90) AnchorSin = 90;
		// The angle steps by 5 each frame, so the slide lasts 18 frames and ends at -256 + 776 ×
		// Util.sin(90).
		anchor.pixelOffset.y =-256 + (680+96) *SingletonMonoBehaviour<Util>.Instance.sin(AnchorSin);
	}

	public override void Update()
	{
		// The button collider is synced before the base update and the state machine run.
		SetColliderAllWays();
		//継承元Update
		base.Update();

		//ステートマシンをアップデート
		RouletteState.Update();
		
		//移動開始処理
		Move();

	}

	// ピースをスライド
	public void RouletteChange(int sortNo_0, int sortNo_1)
	{
		// 0をスルーさせているのは、そこがフィール画面に遷移する謎のスイッチが隠れているから
		draw.exchangeParts( 0, 4 );
	}

	// ピースのUVを変更します
	public void RouletteTransform(int sortNo_0, int sortNo_1)
	{
		// Passes the second index for both of the last two arguments.
		draw.changePartsUV( sortNo_0, sortNo_1, sortNo_1 );
	}
	
	//======================================================
	// 自動回転（テスト）
	//======================================================
	public void AutoRoulette()
	{
		action.startRotate(-10f);
	}
	
	//======================================================
	// 回っているか取得
	//======================================================
	public bool IsMoveRotate()
	{
		return action.isRotation();
	}
	
	//======================================================
	// 裏ピースを取得したか取得
	//======================================================
	public void SetFixValue( int value )
	{
		action.setFixValue(1,value);
	}
	
	//======================================================
	// ルーレットをスキップする（受信対策）
	//======================================================
	public void RotationSkip()
	{
		action.rotationSkip();
	}
	
	
	
	/// <summary>
	/// Alternates between the reverse face and the player face, keyed on isReversed. Parts are cleared
	/// first so new pieces do not add onto the old six.
	/// </summary>
	protected override void OnReverseRoulette()
	{
		//すでにセットしてあるパーツを一旦消してしまう
		draw.clearAllParts();

		// 反転する
		if (isReversed == false)
		{
			// マーク張替え
			// BtlRouletteにエネミーを参照できるゲームオブジェクトがないため、Findしてしまう。
			BtlEnemy enemy = GameObject.Find("Enemy").GetComponent<BtlEnemy>();

			// スキルドロップ用ボタン取得
			Texture2D spritemark = (Texture2D) Resources.Load("Image/Roulette/BtlRoulette");
			GameObject col = GameObject.Find ("RouletteSklColliders");
			GameObject parts = GameObject.Find ("RouletteParts");

			// Clears any rotation on "RouletteParts" before the reverse pieces are added.
			parts.transform.localEulerAngles = new Vector3(0f,0f,0f);

			//今台紙のゲームオブジェクトは存在しているか
			bool IsNull = false;
			
			//フレームの数だけ回す

			if(wakuobj==null)
			{
				wakuobj = new GameObject();
				wakuobj.transform.parent = col.transform;
				wakuobj.transform.localPosition = new Vector3(0,0,0);
				wakuobj.transform.localScale = new Vector3(1,1,1);
				wakuobj.transform.localRotation = Quaternion.Euler(0,0,0);
				wakuobj.name = "wakuobj";

				IsNull = true;
			}
			else
			{
				wakuobj.SetActive (true);
			}

			float degree = 0;
			int   Degree60 = 0;

			//６ピースタイプにする
			for( int i = 0 ; i < 6 ; i ++ )
			{
				// Adds the parts in reverse, so part i uses index 5 - i from the BtlRoulette
				// texture.
				draw.AddParts( new RouletteParts( spritemark, 5 - i, 5 - i, 2, 3 ) ); //一気に設定してしまうバージョン。
			}

			//見えている部分の数を指定する
			draw.setViewNumber(false);

			//６ピースタイプにしても、モジュロの除数が６なだけなので、周回して見えていない内側のスイッチなどに当たりますが、ともあれ見た目通りには当たるようになりました
			
			if (action != null) {
				// Matches the division count to the new number of parts.
				action.setDevisionCount (draw.getPartsNum ());
			}
			// The next call takes the else branch and restores the player face.
			isReversed = true;


			spritemark = null;
		}
		else
		{
			if(wakuobj!=null)
			{
				// Hides the holder object instead of destroying it, so it can be reused.
				wakuobj.SetActive (false);
			}

			//反転をやめる
			SetPlayerTexture();
			isReversed = false;
		}
	}
}
