/*
 * Runs a line-based story script. ReadText loads the file into textlist, and AdvRun, called once
 * per frame by its owner, reads textlist[textindex] and dispatches on its first comma-separated
 * field. Blank, comment ("//") and label (":_") lines are skipped. Instant commands advance
 * textindex and keep looping within the frame, while text, choice, wait, fade and similar commands
 * end the frame and are re-entered until they advance textindex themselves. Their progress lives
 * in step counters and flags shared across frames, and taps arrive through PushIsNeedTap. init
 * must run before AdvRun because it fills textlist.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text;

public class AdvEngine : SingletonMonoBehaviour<AdvEngine> {
	// 警告表示中はシーンの一時停止するBOOL
	public bool IsWarming = true;
	// 終了フラグ
	private bool IsFinishFlg = false;
	// 実行中の行インデックス
	private int textindex;
	// 一度に表示する行数
	public int LineCnt = 3;
	// タップ待ち
	private bool IsNeedTap = false;
	// スプライト
	private UI2DSprite WindowSprt;
	// 文字進行ステップ数
	private int textstep;
	// 文字進行ローカルカウンタ
	private int textcnt;
	// 文字送りバッファ
	private string textbuff = string.Empty;
	// ループ用カウンタ
	private int addindex;
	// 選択ステップ数
	private int choisestep;
	// 選択ローカルカウンタ
	private int addchoiseindex;
	// 選択イベント用フラグ
	private bool ischoise = false;
	// 選択ボタンオブジェクト
	private UIGrid grid;
	// 次の進行を表す画像
	private AdvVisible vis;
	// 飛び先名
	private string jumpname = string.Empty;
	// 文字列を保存する一軍
	ArrayList textlist = new ArrayList();
	// デフォルトのDepth
	public int DefaultDepth = 3;
	// フェイドエフェクトオブジェクト
	private GameObject fadeEffect;
	// フェイドテクスチャオブジェクト
	private UITexture fadeTexture;
	// フェイド実行用フラグ
	private bool isFade = false;
	// 経過秒数
	private float fadeTime;
	// シェイク実行用フラグ
	private bool isCharaShake = false;
	// シェイク実行用フラグ
	private bool isAdvWindowShake = false;
	// シェイク実行用フラグ
	private bool isScreenShake = false;
	// ウェイト実行用フラグ
	private bool isWait = false;
	// 経過秒数
	private float waitTime;

	/// <summary>
	/// Maps the side keyword of an anchor line to an NGUI side and pivot pair; SetAnchorDictionary
	/// fills it once.
	/// </summary>
	private Dictionary<string, AdvAnchorParam> AnchorStrings = new Dictionary<string, AdvAnchorParam>();

	/// <summary>
	/// アンカー用パラメータクラス
	/// </summary>
	private class AdvAnchorParam
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="side">Side.</param>
		/// <param name="pivot">Pivot.</param>
		public AdvAnchorParam( UIAnchor.Side side, UIWidget.Pivot pivot )
		{
			this.side = side;
			this.pivot = pivot;
		}

		public UIAnchor.Side side { get; set; }
		public UIWidget.Pivot pivot { get; set; }
	}

	/// <summary>
	/// Becomes true at the end of the list, on an ENDOF or EOF line, or through TapSkipBtn; nothing
	/// in this class sets it back to false.
	/// </summary>
	public bool IsFinish
	{
		get
		{
			return IsFinishFlg;
		}
	}

	/// <summary>
	/// テキストを読み込む処理.
	/// </summary>
	/// <param name="textname">テキスト名.</param>
	void ReadText(string textname)
	{
		// textname is appended as given, so it must carry its own extension.
		string path = Application.persistentDataPath + "/AdvScript/" + textname;
		// ストリーム・リーダーの作成
		StreamReader reader = new StreamReader(path, Encoding.GetEncoding("UTF-8"));
		
		// Peek returns -1 only at the end of the stream, so every line is read, including the last
		// one.
		while (reader.Peek()>=0)
		{
			// This default name is used when the scene has no MainHeader; the lookup is repeated
			// for each line.
			string mainHero = "主人公名";
			if (GameObject.Find("MainHeader") != null){
				mainHero = GameObject.Find("MainHeader").transform.FindChild("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity.Name;
			}
			string buff = reader.ReadLine();
			
			// Each placeholder run is replaced with the hero name, and the line is stored with
			// NewLine appended, so an empty script line becomes exactly NewLine; that is how
			// AdvRun, CaseText and Choise recognise blank lines.
			buff = buff.Replace("○○○○○○", mainHero );
			
			{
				// 一軍にテキストを全部追加()
				textlist.Add(buff + System.Environment.NewLine);
			}
		}
		reader.Close();
	}

	/// <summary>
	/// 文章を実行
	/// </summary>
	void CaseText()
	{
		// textstep walks 0 build the page, 1 type it out, 2 wait for a tap, 3 advance; each call
		// does one step, and AdvRun calls it once per frame while the current line starts with
		// ">".
		switch (textstep)
		{
		case 0:
			{
				// 名前をビルドY
				string wbuff = ((string)textlist[textindex]);
				// The ">" line itself holds the speaker name. It is read raw from textlist, so any
				// spaces that AdvRun strips from its own copy are kept here.
				wbuff = wbuff.Replace( ">", string.Empty );
				wbuff = wbuff.Replace(System.Environment.NewLine, string.Empty);
				GameObject.Find("Name").GetComponent<UILabel>().text = wbuff;
				// 文章リストテキストにテキストを追加.
				textbuff = string.Empty;
				// addindex counts the lines taken from textindex onward; it starts at 1 to step
				// over the name line.
				addindex++;
				for( int i = 0; i < LineCnt; i++ )
				{
					textbuff += (string)textlist[textindex+addindex];
					addindex++;
					if( (string)textlist[textindex+addindex]== System.Environment.NewLine )
					{
						break;
					}
				}
				textstep++;
			}
			break;
		case 1:
			{
				// A frame normally reveals two characters: one here and one in the else branch
				// below; textcnt is clamped to the buffer length after each increment.
				textcnt++;

				if( textcnt >= textbuff.Length )
				{
					textcnt = textbuff.Length;
				}

				// When the character just reached is "[", the scan below runs on to the closing
				// "]", so a bracketed code is revealed in one frame instead of character by
				// character.
				bool isControlCode = false;
				// 制御文字の判断を行う
				if( textbuff.Substring( textcnt-1, 1 ) == "[" )
				{
					isControlCode = true;
				}
				else
				{
					textcnt++;
					if( textcnt >= textbuff.Length )
					{
						textcnt = textbuff.Length;	
					}

					if( textbuff.Substring( textcnt-1, 1 ) == "[" )
					{
						isControlCode = true;
					}
				}

				if( isControlCode )
				{
					while( textbuff.Substring( textcnt-1, 1 ) != "]" )
					{
						textcnt++;
						if( textcnt >= textbuff.Length )
						{
							break;
						}
					}
				}

				//タップ受付フラグが立っていたら早送り
				if( IsNeedTap == true )
				{
					// カウントを早送り
					textcnt = textbuff.Length;
					// The tap is consumed here, so it does not also turn the page in step 2; a
					// second tap is needed for that.
					IsNeedTap = false;
					vis.IsVisible = true;
				}

				// カウントが文章の文字数に達したら次へ
				if (textcnt >= textbuff.Length)
				{
					// The move to step 2 happens in the same call that shows the last characters,
					// and the next-page marker appears at once.
					textstep ++;
					
					// GUIText を更新する処理
					textcnt = textbuff.Length;
					IsNeedTap = false;
					vis.IsVisible = true;
				}
				
				// 表示文章を更新.
				GameObject.Find("AdvText").GetComponent<UILabel>().text = textbuff.Substring(0, textcnt);
			}
			break;
		case 2:
			// A tap in step 2 ends the page: the marker hides and the decision sound plays.
			if( IsNeedTap == true )
			{
				textstep ++;
				IsNeedTap = false;
				vis.IsVisible = false;
				SoundPlayer.playSoundSE(SoundDefine.SE.SE_DICISION3, true, false, false);
			}
			break;
		case 3:
			// バッファを空にする
			textbuff = string.Empty;
			// 最初に戻る
			textstep = 0;
			// textindex skips the name and body lines; if a blank line stopped step 0, AdvRun
			// skips it next.
			textcnt = 0;
			// 次の文章までスキップ
			textindex += addindex;
			addindex = 0;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// 選択肢イベント
	/// </summary>
	void ChoiseOk()
	{
		// Set as the click target of every choice button. Each button is named after its jump
		// target, so the pressed button's name becomes jumpname.
		ischoise = true;
		jumpname = UIButton.current.name;
	}

	/// <summary>
	/// イベントデリゲートのリストを作成する
	/// </summary>
	/// <returns>The delegate.</returns>
	/// <param name="Mono">Mono.</param>
	/// <param name="Name">Name.</param>
	List<EventDelegate> SetDelegate( MonoBehaviour Mono, string Name )
	{
		// Returns a list with one entry that calls Name on Mono; one such list object is shared by
		// all the buttons of a round.
		List<EventDelegate> list = new List<EventDelegate>();
		
		// Button.onClickにメソッド追加
		EventDelegate ed = new EventDelegate();            
		ed.target = Mono;
		ed.methodName = Name;
		list.Add(ed);
		return list;
	}

	/// <summary>
	/// 選択肢の実行
	/// </summary>
	void Choise()
	{
		// choisestep walks 0 build the buttons, 1 wait for a click, 2 jump; AdvRun calls this once
		// per frame while the current line starts with "c".
		switch( choisestep )
		{
		case 0:
			{
				List<EventDelegate> list = SetDelegate(this,"ChoiseOk");

				while (true)
				{
					// Option lines follow the "c" line until a blank, comment or label line, which
					// ends the list.
					string cbuff = (string)textlist[textindex+addchoiseindex+1];

					bool iFlag = true;
					if( cbuff == System.Environment.NewLine )
					{
						iFlag = false;
					}

					// コメント
					if( cbuff.Length >= 2 )
					{
						if( cbuff.Substring( 0, 2 ) == "//" )
						{
							iFlag = false;
						}
					}

					// ジャンプ先
					if( cbuff.Length >= 2 )
					{
						if( cbuff.Substring( 0, 2 ) == ":_" )
						{
							iFlag = false;
						}
					}

					if( iFlag == false )
					{
						choisestep++;
						// All buttons are built within this single call, and the grid is laid out
						// once at the end.
						GameObject.Find("AdvGrid").GetComponent<UIGrid>().Reposition();
						break;
					}

					addchoiseindex++;
					// Each option line has the form "label,target" with every space removed.
					// Example: "Go left, route_l" becomes "Goleft,route_l", which gives a button
					// named route_l that shows Goleft.
					int num = textindex+addchoiseindex;
					// 1は名前 2は飛び先
					string buff = (string)textlist[num];
					buff = buff.Replace(" ", string.Empty );
					buff = buff.Replace(System.Environment.NewLine, string.Empty);
					string[] cut = buff.Split(',');
					GameObject Obj = (GameObject)Instantiate(Resources.Load("Prefab/Adv/Choice"));
					Obj.name = cut[1];
					Obj.transform.FindChild("Label").GetComponent<UILabel>().text = cut[0];
					Obj.transform.FindChild("Label").GetComponent<UILabel>().depth = DefaultDepth + 5;
					Obj.transform.parent = GameObject.Find("AdvGrid").transform;
					Obj.transform.localScale = new Vector3(1,1,1);
					Obj.GetComponent<UI2DSprite>().depth = DefaultDepth + 4;
					Obj.GetComponent<UIButton>().onClick = list;
				}

				break;
			}
		case 1:
			if( ischoise == true )
			{
				choisestep ++;

				// Once any button is clicked, every button under AdvGrid is destroyed, and the
				// jump happens on the next frame in step 2.
				for( int i = 0; i < GameObject.Find("AdvGrid").transform.childCount; i++ )
				{
					Destroy(GameObject.Find("AdvGrid").transform.GetChild(i).gameObject);
				}
			}
			break;
		case 2:
			{
				// ジャンプ名を飛ばす
				Jump( jumpname );

				// 初期化
				choisestep = 0;
				// The reset lets a later "c" line start a fresh round; Jump has already placed
				// textindex after the target label.
				addchoiseindex = 0;
				ischoise = false;
				break;
			}
		default:
			break;
		}
	}

	/// <summary>
	/// スプライトを動かす
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void MoveGameObject(string[] cutbuff)
	{
		// cutbuff[0]は何もしない
		GameObject ChangeObject = GameObject.Find(cutbuff[1]);
		// Format "move,name,x,y": sets the local position at once, and AdvRun goes straight on to
		// the next line in the same frame.
		ChangeObject.transform.localPosition = new Vector3(float.Parse(cutbuff[2]), float.Parse(cutbuff[3]), 0 );
		textindex ++;
	}

	/// <summary>
	/// スプライトにアンカーをつける
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void SetAnchorGameObject(string[] cutbuff)
	{
		// Format "anchor,name,side,x,y", where side is a key of AnchorStrings. The finally block
		// advances textindex even when the lookup or a parse throws, and the exception still
		// leaves AdvRun.
		try
		{
			GameObject ChangeObject = GameObject.Find(cutbuff[1]);
			ChangeObject.AddComponent<UIWidget>();
			ChangeObject.AddComponent<UIAnchor>();

			SetAnchorDictionary();

			AdvAnchorParam anchorParam = AnchorStrings[cutbuff[2]];

			ChangeObject.GetComponent<UIWidget>().pivot = anchorParam.pivot;
			UIAnchor anchor = ChangeObject.GetComponent<UIAnchor>();
			// With runOnlyOnce false, the anchor keeps updating after its first frame.
			anchor.runOnlyOnce = false;
			anchor.side = anchorParam.side;
			anchor.pixelOffset = new Vector2( Convert.ToSingle(cutbuff[3]), Convert.ToSingle(cutbuff[4]) );

		}
		finally
		{
			textindex ++;
		}
	}

	/// <summary>
	/// 飛び先にジャンプ
	/// </summary>
	/// <param name="cutbuff">飛び先名.</param>
	public void Jump( string cutbuff )
	{
		// Finds the first ":_" label whose text, with every ":", every "_" and the line break
		// removed, equals the target with "_" removed, and places textindex on the line after it.
		// Example: the label ":_route_a" and the target "route_a" both reduce to "routea". When
		// nothing matches, textindex just moves one line past where it was.
		string jbuff = cutbuff;
		for( int i = 0; i < textlist.Count; i++ )
		{
			string cbuff = (string)textlist[i];
			if( cbuff.Length >= 2 )
			{
				if( cbuff.Substring( 0, 2 ) == ":_" )
				{
					cbuff = cbuff.Replace( ":", string.Empty );
					cbuff = cbuff.Replace( "_", string.Empty );
					cbuff = cbuff.Replace(System.Environment.NewLine, string.Empty);

					jbuff = jbuff.Replace( "_", string.Empty );

					if( cbuff == jbuff )
					{
						textindex = i;
						break;
					}
				}
			}
		}
		// 次へ
		textindex += 1;
	}

	/// <summary>
	/// タップ待ちを行う関数が呼ばれると強制的にタップを求める
	/// </summary>
	void StayTap()
	{
		// A "tap" line waits on the same IsNeedTap flag that PushIsNeedTap sets; until then
		// textindex stays put and the line is retried on the next frame.
		if (IsNeedTap == true)
		{
			IsNeedTap = false;
			textindex ++;
		}
	}

	/// <summary>
	/// メッセージウィンドウを表示する
	/// </summary>
	void WindowOn()
	{
		// Raises the window alpha by 0.2 each frame and moves on once it reaches 1.
		WindowSprt.alpha += 0.2f;
		if( WindowSprt.alpha >= 1f )
		{
			textindex ++;
		}
	}

	/// <summary>
	/// メッセージウィンドウを非表示にする
	/// </summary>
	void WindowOff()
	{
		// Lowers the alpha by 0.2 each frame and moves on only once the alpha reads below zero.
		WindowSprt.alpha -= 0.2f;
		if( WindowSprt.alpha < 0f )
		{
			textindex ++;
		}
	}

	/// <summary>
	/// スプライトを呼ぶ
	/// </summary>
	/// <param name="cutbuff">スプライト情報</param>
	void MakeGameObject(string[] cutbuff)
	{
		// Format "gameobject,name,x,y": creates the Sprite prefab under AdvObject, and later lines
		// find it by this name through GameObject.Find.
		GameObject GSprite = (GameObject)Instantiate(Resources.Load("prefab/Adv/Sprite"));
		GSprite.name = cutbuff[1];
		GSprite.transform.parent = GameObject.Find("AdvObject").transform;
		GSprite.transform.localPosition = new Vector3( float.Parse(cutbuff[2]), float.Parse(cutbuff[3]), 0 );
		textindex ++;
	}

	/// <summary>
	/// テクスチャを呼び出してスプライトにテクスチャをセット
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void SetTexture(string[] cutbuff)
	{
		// Format "texture,name,kind,index[,depth]": kind "chara", "tips" or "bg" picks the
		// package, any other value falls back to Sp, and index picks the image within that
		// package.
		GameObject SetName = GameObject.Find(cutbuff[1]);
		UI2DSprite obj_sprite = SetName.GetComponent<UI2DSprite>();
		obj_sprite.depth = DefaultDepth;

		// バッファに画像データをセット
		byte[] www;
		PackageBases ben;
		if( cutbuff[2] == "chara" ){
			ben = new Chara();
		}
		else if( cutbuff[2] == "tips" ){
			ben = new Tips();
		}
		else if( cutbuff[2] == "bg" ){
			ben = new Bg();
		}
		else{
			ben = new Sp();
		}
		
		//テクスチャ取得
		
		www = ben.GetBuff2Index(Int32.Parse(cutbuff[3]));
		ben.Close();

		// 画像の長さを取得
		byte[] wbyte4 = { www[19], www[18], www[17], www[16] };
		int cut_width = System.BitConverter.ToInt32( wbyte4, 0 );
		byte[] hbyte4 = { www[23], www[22], www[21], www[20] };
		int cut_height = System.BitConverter.ToInt32( hbyte4, 0 );

		//画像の長さで枠組みを作成
		Texture2D tex = new Texture2D(cut_width, cut_height, TextureFormat.ARGB32, false);
		//テクスチャに画像データをセット
		tex.LoadImage( www );
		//スプライト作成
		Sprite dynamicSprite = Sprite.Create(tex, new Rect(0,0, cut_width, cut_height), new Vector2 (0, 0), 100, 1, SpriteMeshType.FullRect);
		//AtlasスプライトにDynamicAtlasをセット
		obj_sprite.sprite2D = dynamicSprite;

		// The optional fifth field is an offset added to DefaultDepth; for example, DefaultDepth
		// 100 and "5" give depth 105.
		if (cutbuff.Length >= 5)
		{
			//  レイヤーの設定
			obj_sprite.depth = DefaultDepth + System.Convert.ToInt32(cutbuff[4]);
		}
		obj_sprite.MakePixelPerfect();
		tex = null;
		textindex ++;
	}

	/// <summary>
	/// テクスチャのフェイドイン、フェイドアウト
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void FadeEffect(string[] cutbuff)
	{
		// フェイド初期化
		if (isFade == false)
		{
			// Format "fade,i|o,w|b,seconds". The first call sets the colour and starting alpha,
			// and later calls, one per frame, only advance the timer. isFade and fadeTime are
			// shared with ScreenFlash.
			fadeTime = 0;
			isFade = true;
			if (cutbuff[2] == "w")
			{
				fadeTexture.color = new Color(1, 1, 1);
			}
			else if (cutbuff[2] == "b")
			{
				fadeTexture.color = new Color(0, 0, 0);
			}

			if (cutbuff[1] == "i")
			{
				fadeTexture.alpha = 1;
			}
			else
			{
				fadeTexture.alpha = 0;
			}
		}
		float buff = float.Parse (cutbuff[3]);
		fadeTime += Time.deltaTime;
		float clear = 0.0f;
		if (cutbuff[1] == "i")
		{
			// Fade in lowers the alpha linearly from 1 to 0, and fade out raises it from 0 to 1.
			// Example: with 2 seconds and 0.5 elapsed, the alpha is 0.75 for "i" and 0.25 for "o".
			clear = 1-fadeTime/buff;
		}
		else if (cutbuff[1] == "o")
		{
			clear = fadeTime/buff;
		}
		fadeTexture.alpha = clear;
		// Clearing isFade here makes the next fade or flash set itself up again.
		if (buff <= fadeTime)
		{
			isFade = false;
			textindex ++;
		}
	}

	/// <summary>
	/// メッセージのフォントサイズ変更
	/// </summary>
	/// <param name="size">Size.</param>
	void SetFontSize(string size)
	{
		// The current message is cleared before the size changes.
		GameObject.Find("AdvText").GetComponent<UILabel>().text = string.Empty;
		GameObject.Find("AdvText").GetComponent<UILabel>().fontSize = int.Parse(size);
		textindex ++;
	}

	/// <summary>
	/// 震える
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void CharaShake(string[] cutbuff)
	{
		// 震える
		if (isCharaShake == false)
		{
			isCharaShake = true;
			// Format "shakechara,name,amplitude,count". The Quake is set up once; after that Run
			// is called every frame until it returns true, and only then does the script move on.
			int sh = int.Parse(cutbuff[2]);
			GameObject.Find(cutbuff[1]).GetComponent<Quake>().Init();
			GameObject.Find(cutbuff[1]).GetComponent<Quake>().Move = new Vector2((float)sh,(float)sh);
			GameObject.Find(cutbuff[1]).GetComponent<Quake>().Cnt = int.Parse(cutbuff[3]);
		}
		bool wbuff = GameObject.Find(cutbuff[1]).GetComponent<Quake>().Run();
		if (wbuff == true)
		{
			isCharaShake = false;
			textindex ++;
		}
	}

	/// <summary>
	/// メッセージウィンドウ揺らし
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void MessageWindowShake(string[] cutbuff)
	{
		// 震える
		isAdvWindowShake = true;
		// Format "shakemessage,amplitude,count". This only starts the shake and moves on; Update
		// keeps calling Run until the shake is done.
		int sh = int.Parse(cutbuff[1]);
		GameObject.Find("AdvWindow").GetComponent<Quake>().Init();
		GameObject.Find("AdvWindow").GetComponent<Quake>().Move = new Vector2((float)sh,(float)sh);
		GameObject.Find("AdvWindow").GetComponent<Quake>().Cnt = int.Parse(cutbuff[2]);
		textindex ++;
	}

	/// <summary>
	///  スクリーン揺らし
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void ScreenShake(string[] cutbuff)
	{
		// Format "shakescreen,amplitude,count". A Quake is added to the camera when it has none.
		// The window's anchor is turned off for the shake, and Update turns it back on once Run
		// returns true.
		isScreenShake = true;
		Quake quake = GameObject.Find("Camera").GetComponent<Quake>();
		if( quake == null ) {
			quake = GameObject.Find("Camera").AddComponent<Quake>();
		}
		
		GameObject.Find("AdvWindow").GetComponent<UIAnchor>().enabled = false;
		
		int sh = int.Parse(cutbuff[1]);
		quake.Init();
		quake.Move = new Vector2( (float)sh, (float)sh );
		quake.Cnt = int.Parse(cutbuff[2]);
		
		textindex ++;
	}

	/// <summary>
	/// キャラを動かす.
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void MoveChara(string[] cutbuff)
	{
		
		// Format "movechara,name,x,y,seconds". The script values are multiplied by the scale of UI
		// Root because iTween.MoveTo with plain x and y moves in world space. The script goes on
		// without waiting for the tween to end.
		float scale = GameObject.Find("UI Root").transform.localScale.x;
		float x = float.Parse(cutbuff[2])*scale;
		float y = float.Parse(cutbuff[3])*scale;
		float time = float.Parse(cutbuff[4]);
		iTween.MoveTo(GameObject.Find (cutbuff[1]), iTween.Hash ("x", x, "y", y, "time", time));
		textindex ++;
	}

	/// <summary>
	/// キャラを拡縮する
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void ScaleChara(string[] cutbuff)
	{
		// Format "scalechara,name,x,y,seconds". The scale values are used as given, and the script
		// does not wait for the tween either.
		float x = float.Parse(cutbuff[2]);
		float y = float.Parse(cutbuff[3]);
		float time = float.Parse(cutbuff[4]);
		iTween.ScaleTo(GameObject.Find (cutbuff[1]), iTween.Hash ("x", x, "y", y, "time", time));
		textindex ++;
	}

	/// <summary>
	/// 待ち処理
	/// </summary>
	void Wait(string time)
	{

		// Format "wait,seconds": the first call starts the timer, and the line is run again each
		// frame until the elapsed time reaches the value.
		float stop = float.Parse (time);
		if (isWait == false)
		{
			waitTime = 0;
			isWait = true;
		}
		waitTime += Time.deltaTime;
		if (stop <= waitTime)
		{
			isWait = false;
			textindex ++;
		}
	}

	/// <summary>
	/// BGMを鳴らす
	/// </summary>
	/// <param name="index">Index.</param>
	void BgmPlay(string index)
	{
		SoundPlayer.playSoundBGM(Int32.Parse(index), true);
		textindex ++;
	}

	/// <summary>
	/// BGMを止める
	/// </summary>
	void BgmStop()
	{
		SoundPlayer.stopBGM();
		textindex ++;
	}

	/// <summary>
	/// SEを鳴らす
	/// </summary>
	void SePlay(string index)
	{
		SoundPlayer.playSoundSE(Int32.Parse(index), true, false, false);
		textindex ++;
	}

	/// <summary>
	/// 画面を白か赤く点灯させる
	/// </summary>
	/// <param name="cutbuff">Cutbuff.</param>
	void ScreenFlash(string[] cutbuff )
	{
		// フェイド初期化
		if( isFade == false )
		{
			// Format "flash,w|r". The overlay always starts at alpha 1 and fades to 0 over a fixed
			// 0.5 seconds; for example, 0.25 seconds in gives alpha 0.5.
			fadeTime = 0;
			isFade = true;
			if (cutbuff[1] == "w")
			{
				// 白い
				fadeTexture.color = new Color(1, 1, 1);
			}
			else if (cutbuff[1] == "r")
			{
				// 赤い
				fadeTexture.color = new Color(1, 0, 0);
			}
			
			fadeTexture.alpha = 1;
		}

		// 一瞬ならこれだけ
		float buff = 0.5f;
		fadeTime += Time.deltaTime;
		float clear = 1-fadeTime/buff;
		fadeTexture.alpha = clear;
		if (buff <= fadeTime)
		{
			isFade = false;
			textindex ++;
		}
	}

	/// <summary>
	/// 上から順に実行開始
	/// </summary>
	public void AdvRun()
	{
		// Nothing runs after the script has finished or while IsWarming is false. Otherwise lines
		// are processed in a loop within this frame until a command ends the frame.
		if ( IsFinishFlg || !IsWarming)
		{
			return;
		}
		while (true)
		{
			// テキストをバッファに読み込む
			string textbuff = (string)textlist[textindex];
			bool IsSkipFlag = false;
			// 改行
			if( textbuff == System.Environment.NewLine )
			{
				// Skipped lines advance one at a time within the same frame; passing the last line
				// finishes the script.
				IsSkipFlag = true;
			}
			
			// コメント
			if( textbuff.Length >= 2 )
			{
				if( textbuff.Substring( 0, 2 ) == "//" )
				{
					IsSkipFlag = true;
				}
			}
			
			// ジャンプ先
			if( textbuff.Length >= 2 )
			{
				if( textbuff.Substring( 0, 2 ) == ":_" )
				{
					IsSkipFlag = true;
				}
			}
			
			if( IsSkipFlag == true )
			{
				// 次へ
				if ((textindex += 1) >= textlist.Count)
				{
					IsFinishFlg = true;
					break;	// while文終了
				}
				continue;
			}
			
			// スペースと改行を全部とる
			textbuff = textbuff.Replace(" ", string.Empty );
			// With the spaces also removed just above, command fields cannot contain spaces;
			// CaseText reads its own lines raw from textlist instead.
			textbuff = textbuff.Replace(System.Environment.NewLine, string.Empty);
			
			// ENDOFなら終了
			if (string.Compare (textbuff, "ENDOF",true) == 0)
			{
				// An ENDOF or EOF line, matched ignoring case, ends the script without advancing
				// textindex.
				IsFinishFlg = true;
				break;	// while文終了
			}
			else if (string.Compare (textbuff, "EOF",true) == 0)
			{
				IsFinishFlg = true;
				break;	// while文終了
			}
			// The ">" and "c" checks below look only at the first character and are
			// case-sensitive, so such lines go to CaseText or Choise whatever follows.
			string[] cutbuff = textbuff.Split(',');
			
			// 文章の場合はアドベンチャーエンジンを実行
			if( textbuff.Substring( 0, 1 ) == ">" )
			{
				CaseText();
				break;	// while文終了
			}
			
			// 選択の場合はアドベンチャーエンジンを実行
			if( textbuff.Substring( 0, 1 ) == "c" )
			{
				Choise();
				break;	// while文終了
			}
			
			// スプライトを呼ぶ
			if( string.Compare (cutbuff[0], "gameobject", true) == 0 )
			{
				// gameobject, texture, move, anchor and go do not break, so the next line runs in
				// the same frame; every other command ends the frame.
				MakeGameObject(cutbuff);
			}
			else if ( string.Compare (cutbuff[0], "texture", true) == 0 )
			{
				// テクスチャをセットする
				SetTexture(cutbuff);
			}
			else if ( string.Compare(cutbuff[0], "move", true) == 0 )
			{
				// スプライトを動かす
				MoveGameObject(cutbuff);
			}
			else if ( string.Compare(cutbuff[0], "anchor", true) == 0 )
			{
				// スプライトにアンカーをつける
				SetAnchorGameObject(cutbuff);
			}
			else if( string.Compare (cutbuff[0], "go", true) == 0 )
			{
				Jump(cutbuff[1]);
			}
			else if( string.Compare (cutbuff[0], "tap", true) == 0 )
			{
				StayTap();
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "won", true) == 0 )
			{
				WindowOn();
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "wof", true) == 0 )
			{
				WindowOff();
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "fade", true) == 0 )
			{
				// フェイドイン フェイドアウト暗幕エフェクト
				FadeEffect(cutbuff);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "fontsize", true) == 0 )
			{
				// メッセージフォントサイズ変更
				SetFontSize(cutbuff[1]);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "shakechara", true) == 0 )
			{
				CharaShake(cutbuff);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "shakemessage", true) == 0 )
			{
				MessageWindowShake(cutbuff);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "shakescreen", true) == 0 )
			{
				ScreenShake(cutbuff);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "movechara", true) == 0 )
			{
				MoveChara(cutbuff);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "scalechara", true) == 0 )
			{
				ScaleChara(cutbuff);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "wait", true) == 0 )
			{
				Wait(cutbuff[1]);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "bgmplay", true) == 0 )
			{
				BgmPlay(cutbuff[1]);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "bgmstop", true) == 0 )
			{
				BgmStop();
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "seplay", true) == 0 )
			{
				SePlay(cutbuff[1]);
				break;	// while文終了
			}
			else if( string.Compare (cutbuff[0], "flash", true) == 0 )
			{
				ScreenFlash(cutbuff);
				break;
			}
			else
			{
				// An unknown command ends the frame without advancing, so the same line is read
				// and logged again on the next frame.
				Debug.Log("not define [" + cutbuff[0] + "]" );
				break;	// while文終了
			}
		}
	}
		
	/// <summary>
	/// クリックを受け付ける
	/// </summary>
	public void PushIsNeedTap()
	{
		// This one flag drives text fast-forward, page turning and "tap" lines; whichever of them
		// is running consumes it.
		IsNeedTap = true;
	}

	public void init( string text )
	{
		// Depths are set relative to DefaultDepth: AdvObject at +0, the windows at +10, the labels
		// at +11, the skip button at +15 and the fade overlay at +20. The script is loaded last.
		WindowSprt = GameObject.Find("AdvWindow").GetComponent<UI2DSprite>();
		GameObject.Find("AdvObject").GetComponent<UIWidget>().depth = DefaultDepth;
		WindowSprt.depth = DefaultDepth + 10;
		GameObject.Find("NameWindow").GetComponent<UI2DSprite>().depth = DefaultDepth + 10;
		GameObject.Find("AdvText").GetComponent<UILabel>().depth = DefaultDepth + 11;
		GameObject.Find("Name").GetComponent<UILabel>().depth = DefaultDepth + 11;
		GameObject.Find("AdvNext").GetComponent<UILabel>().depth = DefaultDepth + 11;
		GameObject.Find("AdvSkipBtn").GetComponent<UI2DSprite>().depth = DefaultDepth + 15;
		GameObject.Find("FadeEffect").GetComponent<UITexture>().depth = DefaultDepth + 20;
		ReadText( text );
	}

	// 該当ディクショナリに入っていなかったら作る
	void SetAnchorDictionary()
	{
		// The nine keys are added only while the dictionary is empty, so the calls from Start and
		// from each anchor line add them once.
		if (AnchorStrings == null)
		{
			return;
		}

		if (AnchorStrings.Count == 0)
		{
			AnchorStrings.Add("Left", new AdvAnchorParam ( UIAnchor.Side.Left, UIWidget.Pivot.Left ) );
			AnchorStrings.Add("TopLeft", new AdvAnchorParam ( UIAnchor.Side.TopLeft, UIWidget.Pivot.TopLeft ) );
			AnchorStrings.Add("Top", new AdvAnchorParam ( UIAnchor.Side.Top, UIWidget.Pivot.Top ) );
			AnchorStrings.Add("TopRight", new AdvAnchorParam ( UIAnchor.Side.TopRight, UIWidget.Pivot.TopRight ) );
			AnchorStrings.Add("Right", new AdvAnchorParam ( UIAnchor.Side.Right, UIWidget.Pivot.Right ) );
			AnchorStrings.Add("BottomRight", new AdvAnchorParam ( UIAnchor.Side.BottomRight, UIWidget.Pivot.BottomRight ) );
			AnchorStrings.Add("Bottom", new AdvAnchorParam ( UIAnchor.Side.Bottom, UIWidget.Pivot.Bottom ) );
			AnchorStrings.Add("BottomLeft", new AdvAnchorParam ( UIAnchor.Side.BottomLeft, UIWidget.Pivot.BottomLeft ) );
			AnchorStrings.Add("Center", new AdvAnchorParam ( UIAnchor.Side.Center, UIWidget.Pivot.Center ) );
		}
	}

	// Use this for initialization
	void Start () {
		// Caches the fade overlay and the next-page marker that the handlers use, and makes the
		// overlay transparent at the start.
		grid = GameObject.Find("AdvGrid").GetComponent<UIGrid>();
		GameObject.Find("Name").GetComponent<UILabel>().text = string.Empty;
		GameObject.Find("AdvText").GetComponent<UILabel>().text = string.Empty;
		fadeEffect = GameObject.Find("FadeEffect");
		fadeTexture = fadeEffect.GetComponent<UITexture>();
		fadeTexture.alpha = 0;
		vis = GameObject.Find("AdvNext").GetComponent<AdvVisible>();
		SetAnchorDictionary();
	}

	// Update is called once per frame
	void Update () {
		// Drives the window and screen shakes that their commands only start, independently of
		// AdvRun, so they go on while later lines run.
		if (isAdvWindowShake == true)
		{
			bool wbuff = GameObject.Find ("AdvWindow").GetComponent<Quake>().Run();
			if (wbuff == true)
			{
				isAdvWindowShake = false;
			}
		}

		if( isScreenShake == true )
		{
			bool wbuff = GameObject.Find ("Camera").GetComponent<Quake>().Run();
			if (wbuff == true)
			{
				GameObject.Find("AdvWindow").GetComponent<UIAnchor>().enabled = true;
				isScreenShake = false;
			}
		}
	}

	/// <summary>
	/// Marks the script finished; AdvCreate reacts the next time it checks IsFinish.
	/// </summary>
	public void TapSkipBtn(){
		IsFinishFlg = true;
	}
	
}
