/*
 * Drives the result flow as a step counter; callers invoke Run each frame until it returns true.
 * Run creates the stage-clear window named "ResultWindowMaster", the card panel under it and the
 * player panel, and polls each component's Run, Open, MedalRun, ExpRun and BarRun until it reports
 * done. It then refreshes the header, enables the OK button and waits for the push. If the save's
 * bonus holds a box value or keys, an item window is shown and awaited; otherwise Run goes
 * straight to the finishing step. Later steps find "ResultWindowMaster" by name, so CreateWindow
 * must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultWindowManager : MonoBehaviour {
	
	// 何番目の動作をしてるか
	private int step;

	// 試練達成リザルトのウィンドウ
	private ResultWindow resultwindow;
	
	// 装備リザルトのウィンドウ
	private ResultChara rchara;
	
	// アイテムリザルトのウィンドウ
	private WindowOpen windowopen;
	
	// 報酬リザルトのウィンドウ
	private ResultItem resultitem;
	
	void Start () {
		// 0にしておく
		step = 0;
	}
	// Update is called once per frame
	void Update () {
	}
	
	// 試練達成のウィンドウ生成
	private void CreateWindow()
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefab/Result/ResultWindow/ResultWindow"));
		go.transform.parent = GameObject.Find ("UI Root").transform;
		go.transform.localScale = new Vector3(1, 1, 1);
		go.transform.localPosition = new Vector3(0, -50, 0);
		// This name is what CreateCards, CreatePlayerWindow, Run and ResultWindow.PushBtn look up,
		// so renaming it breaks all of them.
		go.name = "ResultWindowMaster";
		
		// 試練達成のクラスをリンク
		resultwindow = go.GetComponent<ResultWindow>();
	}
	
	// カードウィンドウ生成
	private void CreateCards()
	{
		Thumb thumb;
		byte[] data;
		byte[] W;
		byte[] H;
		int Width;
		int Height;
	    Texture2D tex;
	
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefab/Result/ResultWindow/ResultCard"));
		go.transform.parent = GameObject.Find ("ResultWindowMaster").transform.FindChild("WindowChild").transform;
		go.transform.localScale = new Vector3(1, 1, 1);
		go.name = "ResultCard";
		
		Sugoroku.Card.CardApplicationController cardapController = GameObject.Find ("Card Application Controller").GetComponent<Sugoroku.Card.CardApplicationController> ();
		Sugoroku.Card.CardApplicationContext cardContext = GameObject.Find ("Card Application Context").GetComponent<Sugoroku.Card.CardApplicationContext> ();
		
		// Same deck key as the effect screen: the saved index plus one.
		Sugoroku.Api.Db.User.DeckTableEntity deckentity = cardContext.DeckDictionary [SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.DeckIndex + 1];
		var appService = new Sugoroku.Card.CardApplicationService (cardContext.MasterCardDictionary);
		IList<Sugoroku.Api.Db.User.UserCardTableEntity> userCardListInDeck = cardContext.GetUserCardListInDeckAddingFriend (deckentity);
		
		thumb = new Thumb();
		
		int child_obj = 0;
		// child_obj advances only for non-empty slots, so the n-th filled card goes to the n-th
		// child of the ResultCard prefab.
		for (int i=0, count=userCardListInDeck.Count; i<count; i++) {
			if  (userCardListInDeck[i].CardId == 0){
				continue;
			}
    		data = thumb.GetBuff2Index(userCardListInDeck[i].CardId);
			// The width is stored big-endian at bytes 16-19; reversing the bytes gives the order
			// BitConverter reads on a little-endian platform. The height at bytes 20-23 is read
			// the same way.
			W = new byte[] {data[19],data[18],data[17],data[16]};
			Width = System.BitConverter.ToInt32(W, 0);
			H = new byte[] {data[23],data[22],data[21],data[20]};
			Height = System.BitConverter.ToInt32(H, 0);
			// The texture is created at the read size, then LoadImage fills it from the full byte
			// buffer.
			tex = new Texture2D(Width, Height, TextureFormat.ARGB32, false);
			tex.LoadImage(data);
			// The sprite spans the whole texture, with its pivot at the bottom-left corner.
			go.transform.GetChild(child_obj).FindChild("CardSprite").GetComponent<UI2DSprite>().sprite2D = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
			tex = null;
			
			// レベル情報
			go.transform.GetChild(child_obj).FindChild("Lv").GetComponent<UILabel>().text = "Lv." + userCardListInDeck[i].Level.ToString();
			
			// 次のレベルまでのEXP情報
			var totalNeedExp = (int)appService.CalculateAbsoluteNecessaryExp(userCardListInDeck[i]);
			// The card's bar is fed its current exp, the absolute exp needed for its next level
			// and the stage's exp bonus, then laid out by BarLengthSet.
			go.transform.GetChild(child_obj).GetComponent<ResultCharaOne>().SetParameter((int)(userCardListInDeck[i].Exp),totalNeedExp,SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp);

			go.transform.GetChild(child_obj).GetComponent<ResultCharaOne>().SetCard(userCardListInDeck[i]);
			go.transform.GetChild(child_obj).GetComponent<ResultCharaOne>().BarLengthSet();
			child_obj++;     
		}
		// The thumbnail source is closed only after every card image has been read.
		thumb.Close();
		
		// 装備アイテムのウィンドウ
		rchara = go.GetComponent<ResultChara>();
	}
	
	// プレイヤー情報ウィンドウ生成
	private void CreatePlayerWindow()
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefab/Result/ResultWindow/ResultBack"));
		go.transform.parent = GameObject.Find ("ResultWindowMaster").transform.FindChild("WindowChild").transform;
		// The player panel starts flattened to zero height, 72 units above the window centre.
		go.transform.localScale = new Vector3(1, 0, 1);
		go.transform.localPosition = new Vector3(0, 72, 0);
		go.name = "ResultBack";
		
		go.transform.FindChild("GetExp").FindChild("Num").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Exp.ToString("#,0");
		go.transform.FindChild("GetMedal").FindChild("Num").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Medal.ToString("#,0");
		// プレイヤーウィンドウのクラスをリンク
		windowopen = go.GetComponent<WindowOpen>();
	}
	
	// アイテム報酬のウィンドウ生成
	private void CreateItemWindow()
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefab/Result/ResultWindow/ResultItem"));
		go.transform.parent = GameObject.Find ("UI Root").transform;
		go.transform.localScale = new Vector3(1, 1, 1);
		go.name = "ResultItemWindow";

		resultitem = go.GetComponent<ResultItem>();
	}
	
	// 動作
	public bool Run()
	{	
		// Every step that creates or advances returns false afterwards, so each creation step
		// takes its own frame.
		switch(step){
		case 0:
			CreateWindow();
			step++;
			break;
		// カード情報のウィンドウ
		case 1:
			CreateCards();
			step++;
			break;
		case 2:
			if(rchara.Run()){
				step++;	
			}
			break;
		// プレイヤー情報のウィンドウ
		case 3:
			CreatePlayerWindow();
			step++;
			break;
		case 4:
			if(windowopen.Open()){
				step++;	
			}
			break;
		case 5:
			if(windowopen.MedalRun()){
				step++;
			}
			break;
		case 6:
			if(windowopen.ExpRun()){
				step++;
			}
			break;
		case 7:
			if(windowopen.BarRun()){
				// Once the exp bar finishes, the header takes the server's user status, if one
				// came back, before the OK button is enabled.
				StageResultApiBroker resultApiBroker = GameObject.Find("StageResultApiBroker").GetComponent<StageResultApiBroker>();

				if (resultApiBroker.ResultTable != null && resultApiBroker.ResultTable.UserStatus != null) {
					HeaderConfig header = GameObject.Find ("MainHeader").GetComponent<HeaderConfig>();
					header.SetParameter(resultApiBroker.ResultTable.UserStatus);
				}
				GameObject.Find ("ResultWindowMaster").GetComponent<ResultWindow>().SetButtonEnable(true);
				step++;
			}
			break;
		// 試練達成ウィンドウの処理
		case 8:
			if(resultwindow.GetPushFlg()){
				// With a box or keys to show, Run moves to step 9 for the item window; otherwise
				// step += 3 lands on 11, which falls through to default.
				if (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.GetBoxValue()>0 || SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Key > 0) {
					step++;
					resultwindow.WaitFinish();
				}
				else{
				step += 3;
				}
			}
			break;
		case 9:
			CreateItemWindow();
			// The item window's Yes button is enabled at once, unlike the stage-clear window's,
			// which waits for the bar animation.
			resultitem.transform.FindChild("WindowChild").FindChild("Yes").GetComponent<UIButton>().isEnabled = true;
			step++;
			break;
		case 10:
			if(resultitem.GetPushFlg()){
				resultitem.WaitFinish();
				step++;
			}
			break;
		default:
			// Reached at step 11 and on every later call; on the item path WaitFinish was already
			// called at step 8 as well.
			resultwindow.WaitFinish();
		  	return true;
		}
		
		return false;
	}
}
