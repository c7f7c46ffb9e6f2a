/*
 * Base for popups built on FloatingMenu. open and close store optional SendMessage callbacks; the
 * open callback fires when the fade-in succeeds and the close callback fires in Finish. The id of
 * the last clicked button is kept as the answer and reset to -1 on open and fade-in. SetPriority
 * raises child panel depths by a given offset.
 */
using UnityEngine;
using System;

public class PopupMenu : FloatingMenu
{
	// メニュータイプ
	public enum MenuType
	{
		None = 0,   // 継承クラスでつくれ。
		YesNo,      // ○×
		Ok,         // Okボタンだけ
		Custom,     // 子オブジェクトでつくれ
	}
	
	public PopupMenuCallBackEvent callBackOpen;
	public PopupMenuCallBackEvent callBackClose;
	public PopupMenuCallBackEvent callBackCloseButton;
	
	public static int CLOSED_BUTTON_ID = 999;
	protected int[]		defPrioritys;
	protected int		maxPriority;	// Frameも含めた最大の深度

	protected int 		answerButtonId = -1;
	
	public override void SetPriority( int val)
	{
		base.SetPriority( val);
		maxPriority  =val;
		UIPanel[] panels = this.gameObject.transform.GetComponentsInChildren<UIPanel>();
		if( panels != null){
			int CNT = panels.Length;
			// Original child depths are cached by index the first time, so repeated calls offset
			// from the originals instead of stacking. A panel at depth 3 gets 13 after
			// SetPriority(10), then 23 after SetPriority(20). The cache is rebuilt when the panel
			// count changes.
			if( defPrioritys == null || defPrioritys.Length != CNT){
				defPrioritys = null;
				defPrioritys = new int[CNT];
				for( int idx = 0; idx < CNT; idx++)
					defPrioritys[idx] = -1;
			}
			for( int idx = 0; idx < CNT; idx++){
				UIPanel  pnl = panels[idx];
				if( pnl == null) continue;
				if( pnl.gameObject.Equals(this.gameObject)) continue;
				if( defPrioritys[idx] < 0) defPrioritys[idx] = pnl.depth;
				pnl.depth = defPrioritys[idx] + val;
				// maxPriority ends as the highest depth among the offset panels, or val if every
				// panel is lower.
				if( pnl.depth > maxPriority) maxPriority = pnl.depth;
			}
		}
	}
	
	public override bool Fadein()
	{
		if( base.Fadein()){
			callBackOpen.callback();
			// The answer is cleared after the open callback runs.
			answerButtonId = -1;
			return true;
		}
		return false;
	}
	
	public override void Finish()
	{
		callBackClose.callback();
	}
	
	public void setClickButtonId( int _id)
	{
		answerButtonId = _id;
	}
	
	public int getLastClickedButtonId()
	{
		return answerButtonId;
	}
	
	public virtual void setFrameSize( PopupMenuFrame.SizeType sizeType)
	{
	}
	
	public virtual void open(string cbMethod = null, GameObject cbTarget = null)
	{
		IsPreWarmflg = true;
		answerButtonId = -1;
		if( cbMethod != null){
			if(cbTarget == null)
				cbTarget = gameObject;
			callBackOpen.set( cbTarget, cbMethod);
		}
	}
	
	public virtual void close()
	{
		close(null, null);
	}
	
	public virtual void close(string cbMethod, GameObject cbTarget)
	{
		WaitFinish();
		if( cbMethod != null){
			if(cbTarget == null)
				cbTarget = gameObject;
			callBackClose.set( cbTarget, cbMethod);
		}
	}
	
	public virtual bool isClose(){
		// open sets this flag, so a menu reads as closed only once it is cleared.
		return !IsPreWarmflg;
	}

	protected virtual void onClickCloseButton()
	{
		// Records 999 as the answer. Without a close-button callback, the menu simply closes.
		setClickButtonId(CLOSED_BUTTON_ID);
		if( callBackCloseButton.callBackMethod == null){
			close();
			return;
		}
		callBackCloseButton.callback();
	}
}
