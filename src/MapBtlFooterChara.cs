/*
 * Handles one party member's icon in the battle footer. Pressing a slot selects it. On release, a
 * mostly upward drag fires that member's skill through MapBtlFooter. Dragging across neighbours
 * builds a chain, and a full chain triggers the special skill. Drag and chain state is static and
 * shared by every slot: selectedChara, dragDist, fEnableActiveSkill, spLinkList,
 * fEnableSpecialSkill and specialGuide. The order is OnPress(true), then OnDrag and OnDragOver,
 * then OnPress(false), which ends with charaSelect(null) to reset it. Each slot also loads its
 * icon in init and can pulse its icon colour with a blink coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapBtlFooterChara : MonoBehaviour
{

	protected const float SKILL_USED_FLICK_TIME = 0.5f;

	// ドラッグ距離
	protected static Vector2 dragDist;


	[SerializeField]
	protected UI2DSprite charaIcon;				// キャラアイコン

	[SerializeField]
	protected MapBtlFooterAttack charaAttack;	// キャラ攻撃

	[SerializeField]
	protected MapBtlFooterSkillTurn charaSkillTurn;	// キャラターン

	// タッチエリア
	protected BoxCollider touchCollider;
	/// <summary>
	/// Collider size captured in Awake; changeTouchArea either restores it or makes it 180 taller
	/// while a chain is active.
	/// </summary>
	protected Vector3 touchBaseSize;
	// パーティ番号
	private int partyNo;

	// チュートリアル指マーク
	private GameObject tutorialYubi;

	// 点滅ユニット用
	protected Color blinkColor;
	/// <summary>
	/// Seconds elapsed in the current blink; blinkTotalTime is its length, and a value above zero
	/// means a blink is running.
	/// </summary>
	protected float blinkTime;
	protected float blinkTotalTime;

	// スキル発動可能か
	protected static MapBtlFooterChara selectedChara = null;
	/// <summary>
	/// Set only by startDrag when the skill is usable, and cleared by cancelDrag; a release can
	/// fire the single skill only while it is true.
	/// </summary>
	protected static bool fEnableActiveSkill = false;
	// 全体スキル連携リスト
	protected static List<MapBtlFooterChara> spLinkList = new List<MapBtlFooterChara>();
	// 全体スキル発動可能か
	protected static bool fEnableSpecialSkill = false;

	// 全体スキル発動タイミング指
	protected static MapBtlFooterYubi specialGuide = null;

	/// <summary>
	/// True while a slot is held or while the chain has at least one member.
	/// </summary>
	public static bool isSkillActiveChecking() {
		if( selectedChara != null ) {
			return true;
		}
		return spLinkList.Count > 0;
	}

	// 選択
	public static void charaSelect(MapBtlFooterChara chara)
	{
		// Null means release: the chain, drag and selection are all reset, and in sugoroku mode
		// the touch manager is also cleaned up.
		if (chara == null) {
			clearSpecialLink();
			cancelDrag();
			selectedChara = null;

			if
			(MapBtlFooter.Instance.IsSugoroku)
			{
				TouchManager.Instance.cleanUp();
			}
		}
		else {
			// selectedChara must be set before addSpecialLinkChara, because the first chain member
			// has to equal the selected slot.
			selectedChara = chara;
			startDrag();

			addSpecialLinkChara(chara);
		}
	}

	public static void startDrag() {
		// If the turn component says the skill is not usable, this returns before
		// fEnableActiveSkill is set, so releasing the press cannot fire the skill.
		if (selectedChara != null && selectedChara.charaSkillTurn != null && !selectedChara.charaSkillTurn.IsEnableUsedSkill) {
			return;
		}

		if (!MapBtlFooter.Instance.IsForcedUseSpecialSkill) {
			// 通常スキルガイド
			MapBtlFooterNormalSkillGuide.Instance.on(selectedChara.gameObject.transform );
		}

		// 移動量計算リセット
		dragDist = Vector2.zero;

		// スキル発動OK
		fEnableActiveSkill = true;
	}

	public static void cancelDrag() {
		// スキル発動NG
		fEnableActiveSkill = false;

		// 移動量計算リセット
		dragDist = Vector2.zero;
			
		// 通常スキルガイド
		MapBtlFooterNormalSkillGuide.Instance.off();
			
		// スキルアイコンタッチ終了
		MapBtlPopupSkillInfo.closeInfo();

	}

	// 全体スキル発動OK判定
	public static void checkEnableSpecialSkill(MapBtlFooterChara[] charas, bool fGuide = false) {
		
		// A null array leaves fEnableSpecialSkill as it was; otherwise it is cleared first, so
		// every early return below leaves it false.
		if (charas == null) {
			return;
		}

		// 全体スキル発動OK
		fEnableSpecialSkill = false;

		if (MapBtlFooter.Instance.IsSugoroku) {
			return;// すごろくでは使わない
		}

		// Every slot needs a turn component that reports IsEnableSkillByTurn; one failure leaves
		// the flag false. An empty array skips the loop and sets it true.
		for (int i = 0, max = charas.Length; i < max; i++) {
			if (charas[i].charaSkillTurn == null) {
				return;
			}

			if (!charas[i].charaSkillTurn.IsEnableSkillByTurn) {
				return;
			}
		}
		
		// 全体スキル発動OK
		fEnableSpecialSkill = true;

		if (fGuide) {
			// ガイド表示
			createSpecialGuide();
		}
	}

	// 全体スキル連携解除
	public static void clearSpecialLink() {
		spLinkList.Clear();
		MapBtlFooterLink.clearLink();

		// タッチエリア切り替え
		changeTouchArea(false);
	}

	// 全体スキル連携キャラ追加
	public static void addSpecialLinkChara(MapBtlFooterChara chara) {

		if (chara == null) {
			return;
		}

		// The chain can only start from the selected slot, and only at an end slot. With
		// CharactorMax 5, slots 1 and 5 can start a chain, but slot 3 cannot.
		if (spLinkList.Count <= 0) {
			// 最初の一人

			// 連携開始した要素か
			if (!chara.Equals(selectedChara)) {
				return;
			}
			// 一番左か右か
			if (chara.partyNo != 1 && chara.partyNo != MapBtlFooter.Instance.CharactorMax) {
				return;
			}

				spLinkList.Add(chara);
			// タッチエリア切り替え
			changeTouchArea(true);
		}
		else {
			// 連携中
			if (spLinkList.Contains(chara)) {
				return;
			}

			// Every slot between the last linked one and the hovered one is added. Example: last
			// index 0, hovered index 2 gives dist 2 and dir 1, so indices 1 and 2 are added.
			int before = spLinkList[spLinkList.Count - 1].CharactorIndex;
			int now = chara.CharactorIndex;

			int dist = Mathf.Abs(before - now);
			if (dist == 0) {
				return;
			}

			// 連携中のはずれたやつを繋げる(選択中とか救出後とか)
			cancelDrag();
			// 展開方向
			int dir = -1;
			if (before < now) {
				dir = 1;
			}

			int start = before + dir;
			for (int i = 0; i < dist; i++) {
				// ひとつずつ連携
				MapBtlFooterChara tmp = MapBtlFooter.Instance.getCharactor( start );
				if (tmp != null) {
					spLinkList.Add(tmp);
					Vector3 wPosition = tmp.getCenterWorldPosition();
					Vector3 tPosition = tmp.getTouchWorldPosition();

					// When the chain reaches CharactorMax, the last line ends at this member's
					// centre and every line turns rainbow.
					if (isActiveSpecialSkill() ) {
						// ラストの場合
						MapBtlFooterLink.endLink(wPosition);
						MapBtlFooterLink.changeRainbow();
						break;//念のため
					}
					else {
						// The second member's line runs from the selected slot's centre. Later
						// lines run from this member's centre to the current touch point.
						if (spLinkList.Count == 2) {
							// 二人目の場合
							MapBtlFooterLink.addLink(tmp.gameObject.transform.parent, selectedChara.getCenterWorldPosition(), wPosition);
						}
						else {
							MapBtlFooterLink.addLink(tmp.gameObject.transform.parent, wPosition, tPosition);
						}
					}
				}

				start += dir;
			}
		}
	}


	protected static bool isActiveSpecialSkill() {
		return (spLinkList.Count >= MapBtlFooter.Instance.CharactorMax);
	}

	protected static void createSpecialGuide() {
		if (specialGuide != null) {
			return;			
		}
		if (MapBtlFooter.Instance == null) {
			return;
		}

		Transform parent = MapBtlFooter.Instance.gameObject.transform;
		// specialGuide is static, so only one guide exists; it is destroyed on the next press or
		// when any slot is destroyed.
		specialGuide = MapBtlFooterYubi.Create(parent, new Vector3(-50f, 160f, 0f), 10 );
		if (specialGuide != null) {
			specialGuide.startSpecialAnime(new Vector3(500f, 0f, 0f), new Vector3(0f, 0f, -90f));
		}
	}

	protected static void clearSpecialGuide() {
		if (specialGuide == null) {
			return;			
		}
		GameObject.Destroy(specialGuide.gameObject);
		specialGuide = null;
	}

	protected static void changeTouchArea(bool fSpecial) {
		if (MapBtlFooter.Instance == null) {
			return;
		}

		MapBtlFooterChara[] charas = MapBtlFooter.Instance.getCharactors();
		if (charas == null) {
			return;
		}

		for (int i = 0, max = charas.Length; i < max; i++) {
			MapBtlFooterChara chara = charas[i];
			if (chara == null) {
				continue;
			}

			// タッチ判定
			if (chara.touchCollider != null) {
				if (fSpecial) {
					chara.touchCollider.size = new Vector3(chara.touchBaseSize.x, chara.touchBaseSize.y + 180, chara.touchBaseSize.z);
				}
				else {
					chara.touchCollider.size = chara.touchBaseSize;
				}
			}
		}
	}

	public int CharactorIndex {
		get {
			return partyNo - 1;
		}
	}

	public UI2DSprite CharaImage {
		get {
			return charaIcon;
		}
	}


	// 初期化
	private void Awake()
	{
		// Parsing fails unless the GameObject name is an integer.
		partyNo = int.Parse(gameObject.name);

		// タッチ判定
		touchCollider = gameObject.GetComponent<BoxCollider>();
		if (touchCollider != null) {
			touchBaseSize = touchCollider.size;
		}

	}
		
	private void OnDestroy() {
		clearSpecialGuide();
		clearTutorialYubi();

		stopBlink();
	}

	// 初期化
	public void init(SaveManager.SugorokuData.UnitParameter unit)
	{
		int cardId = unit.CardId;

		try {
			if (charaIcon != null) {
				// カードIDが無効な値の場合にクラッシュしないよう、一時的な対応
				if
				(cardId <= 0)
				{
					cardId = 1;
				}

				Texture2D texture = Sugoroku.Card.CardUtility.LoadThumbnailImage(cardId);
				if (texture != null) {
					charaIcon.width = texture.width;
					charaIcon.height = texture.height;
					// The sprite pivots at its bottom-left corner with 100 pixels per unit, and it
					// is assigned through nextSprite.
					charaIcon.nextSprite = Sprite.Create(
						texture,
						new Rect(0, 0, texture.width, texture.height),
						new Vector2(0, 0),
						100,
						1,
						SpriteMeshType.FullRect);
				}
			}
		}
		catch (Exception e) {
			// A failure while loading the icon is only logged; the attack and turn components are
			// still initialised below.
			Log.i(" MapBtlFooterChara init Exception: " + e.ToString());
		}

		if (charaAttack != null) {
			charaAttack.init(0, (sbyte)unit.Kind);

		}
		if (charaSkillTurn != null) {
			charaSkillTurn.init(CharactorIndex, unit);
		}

		if (touchCollider != null) {
			// タッチ判定
			touchCollider.size = touchBaseSize;
		}

	}

	public void setViewMode(MapBtlFooter.ViewMode viewMode)
	{
		if (charaAttack != null) {
			// The attack display is shown only in Battle mode.
			bool fActive = viewMode.Equals(MapBtlFooter.ViewMode.Battle);
			charaAttack.gameObject.SetActive(fActive);
		}
		if (charaSkillTurn != null) {
			charaSkillTurn.set(viewMode);
		}
	}

	public void setCharaIconColor( Color col ){
		if( charaIcon == null ){
			return;
		}
		charaIcon.color = col;
	}

	// 攻撃力設定
	public void changeAttack(int attackValue, bool fEffectOn = true)
	{
		if (charaAttack != null) {
			charaAttack.change(attackValue, fEffectOn);
		}
	}

	// ターン更新
	public void subTurn()
	{
		if (charaSkillTurn != null) {
			charaSkillTurn.subTurn();
		}
	}
	// ターン更新
	public void reduceTurn( int turnNum )
	{
		if (charaSkillTurn != null) {
			charaSkillTurn.reduceTurn(turnNum);
		}
	}


	// ターン回復
	public void resetTurn()
	{
		if (charaSkillTurn != null) {
			charaSkillTurn.resetTurn();
		}
	}


	// 強制スキル使用可能か
	public void forcedSkill(int status)
	{
		if (charaSkillTurn == null) {
			return;
		}

		// Status 0 removes the finger and cancels forcing, 1 forces the skill usable, and -1
		// forces it unusable; any other value does nothing.
		switch (status) {
			case 0://解除
				// チュートリアル指クリア
				clearTutorialYubi();
				charaSkillTurn.cancelForcedEnableUse();
				break;
			case 1://使用可能

				// The tutorial finger is created only if none exists and the special skill is not
				// forced.
				if (!MapBtlFooter.Instance.IsForcedUseSpecialSkill && tutorialYubi == null) {
					// チュートリアル指
					if (MapBtlFooter.Instance.IsSugoroku) {
						MapBtlFooterYubi yubi = MapBtlFooterYubi.Create(gameObject.transform, new Vector3(220f, 200f + 60, 0f), 10 );
						if (yubi != null) {
							yubi.startNormalAnime( new Vector3(0f, 180f, 0f), Vector3.zero, new Vector3(0f, 0f, -90f));
							
							tutorialYubi = yubi.gameObject;
						}

						MapBtlFooterNormalSkillGuide.Instance.on(gameObject.transform);
					}
					else {
						tutorialYubi = CommonYubi.Create(gameObject.transform, new Vector3(30f, 200f + 60, 0f), false, 100 );
					}
				}

				charaSkillTurn.forcedEnableUse(true);

				break;
			case -1:// 未使用固定
				// チュートリアル指クリア
				clearTutorialYubi();
				charaSkillTurn.forcedEnableUse(false);
				break;
		}
	}

	// チュートリアル指クリア
	private void clearTutorialYubi() {
		if (tutorialYubi != null) {
			GameObject.Destroy(tutorialYubi);
			tutorialYubi = null;
		}
	}


	// タッチ
	private void OnPress(bool isPressed)
	{
		if (isPressed) {
			
			// 強制OFF設定
			if (MapBtlFooter.Instance.IsForcedLockUsedSkill) {
				return;
			}

			// ポップアップ表示
			if (charaSkillTurn != null) {
				MapBtlPopupSkillInfo.openInfo(charaIcon.sprite2D, charaSkillTurn.getTurnValue(), charaSkillTurn.NowSkillData); 
			}

			// 指をクリア
			clearSpecialGuide();


			// 選択
			charaSelect(this);
		}
		else {
			MapBtlPopupSkillInfo.closeInfo();

			// The skill fires if the drag is longer than 10 and y ≥ 1.2·|x| after normalising.
			// Example: (6,10) has length 11.66 and normalises to (0.51,0.86), and 0.62 ≤ 0.86, so
			// it fires. A downward drag never does.
			if (fEnableActiveSkill && Mathf.Sqrt( dragDist.x * dragDist.x + dragDist.y * dragDist.y)> 10) {
				// 上下判定
				Vector2 dirDist = dragDist.normalized;

				if (Mathf.Abs(dirDist.x) * 1.2f <= dirDist.y) {
					// チュートリアル指クリア
					clearTutorialYubi();

					// スキル発動
					MapBtlFooter.Instance.OnActiveSkill(CharactorIndex);
				}
			}

			// 全体スキル発動判定
			if (isActiveSpecialSkill()) {
				MapBtlFooter.Instance.OnSpecialSkill();
			}

			charaSelect(null);
		}
	}

	private void OnDrag(Vector2 delta)	{
		if (!isActiveSpecialSkill()) {
			// Until the chain is full, the end of the last line follows the touch.
			MapBtlFooterLink.drawLink(getTouchWorldPosition());
		}

		if (!fEnableActiveSkill) {
			return;
		}

		if (!this.Equals(selectedChara)) {
			return;
		}


		// 無視する距離を設定
		if (Mathf.Abs(delta.x) < 2 ) {
			delta.x = 0;
		}
		if (Mathf.Abs(delta.y) < 2 ) {
			delta.y = 0;
		}

		dragDist += delta;
	}

	private void OnDragOver(GameObject dragged) {
		if (selectedChara == null) {
			return;
		}

		if (!fEnableSpecialSkill) {
			return;
		}

		if (MapBtlFooter.Instance.IsForcedLockUsedSkill) {
			return;
		}

		if (this.Equals(selectedChara)) {
			return;
		}

		addSpecialLinkChara(this);
	}

	protected Vector3 getCenterWorldPosition() {

		// The x position comes from the slot and the y position from the icon, both taken in
		// screen space and then converted back to world space.
		Vector3 wPosition = UICamera.currentCamera.WorldToScreenPoint( gameObject.transform.position );
		if (charaIcon != null) {
			wPosition.y = UICamera.currentCamera.WorldToScreenPoint( charaIcon.transform.position ).y;
		}
		return UICamera.currentCamera.ScreenToWorldPoint(wPosition);
	}

	protected Vector3 getTouchWorldPosition() {
		// The touch point is converted to world space at depth 0.01, scaled by 100 and then by the
		// UI root scale times 1000 on each axis, with z set to 0.
		Vector3 wPosition = UICamera.lastTouchPosition;
		wPosition.z = 0.01f;
		Vector3 scale = Vector3.one;
		if (MapBtlFooter.Instance.UIRootTrans != null) {
			scale = MapBtlFooter.Instance.UIRootTrans.localScale * 1000 ;
		}
		Vector3 world = UICamera.currentCamera.ScreenToWorldPoint(wPosition) * 100;
		world.x *= scale.x;
		world.y *= scale.y;
		world.z = 0;
		return world;
	}


	public bool isBlink() {
		return blinkTotalTime > 0f;
	}

	// 点滅開始
	public void startBlink(Color col, float time)
	{
		stopBlink();

		blinkColor = col;
		blinkTime = 0;
		blinkTotalTime = time;
		// The coroutine is started by name so that StopCoroutine("OnBlink") in stopBlink can stop
		// it.
		StartCoroutine("OnBlink");
	}

	// 点滅停止
	public void stopBlink()
	{
		StopCoroutine("OnBlink");

		blinkColor = Color.gray;
		blinkTime = 0;
		blinkTotalTime = 0;
			
		if (charaIcon != null) {
			charaIcon.color = blinkColor;
		}
	}

	protected IEnumerator OnBlink()
	{
		while (blinkTotalTime > 0f) {
			blinkTime += Time.deltaTime;

			if (blinkTime >= blinkTotalTime) {
				// 点滅終了
				stopBlink();	// OnBlink自体を終了させたい
				break;
			}

			Color col = Color.gray;
			// rate runs from 0 to 2, blending gray toward blinkColor and then back. With a 1 s
			// blink, 0.25 s and 0.75 s both give a halfway blend.
			float rate = blinkTime / blinkTotalTime * 2;
			if (rate < 1f) {
				col.r = col.r + (blinkColor.r - col.r) * rate;
				col.g = col.g + (blinkColor.g - col.g) * rate;
				col.b = col.b + (blinkColor.b - col.b) * rate;
			}
			else {
				col.r = col.r + (blinkColor.r - col.r) * (2f - rate);
				col.g = col.g + (blinkColor.g - col.g) * (2f - rate);
				col.b = col.b + (blinkColor.b - col.b) * (2f - rate);
			}
			
			if (charaIcon != null) {
				charaIcon.color = col;
			}
			
			yield return null;
		}
	}
}
