/*
 * Tracks whether the floating menu is open. fOpened is set only when the base Fadein succeeds and
 * cleared only when the base Wait succeeds, and Awake turns off IsPreWarmflg.
 */
using UnityEngine;

public class MapMainMenuAction : FloatingMenu {

	private bool fOpened = false;

	void Awake()
	{
		IsPreWarmflg = false;
	}

	/// <summary>
	/// メインメニューが展開されているか
	/// </summary>
	public bool isOpened()
	{
		return fOpened;
	}

	/// <summary>
	/// メニュー表示
	/// FloatingMenu.Fadein()で表示される時にフラグを設定
	/// </summary>
	public override bool Fadein()
	{
		if (base.Fadein())
		{
			fOpened = true;
		}

		return fOpened;
	}

	/// <summary>
	/// メニュー非表示
	/// FloatingMenu.Wait()で非表示になる時にフラグを設定
	/// </summary>
	public override bool Wait()
	{
		if (base.Wait())
		{
			fOpened = false;
			return true;
		}
		return false;
	}
}
