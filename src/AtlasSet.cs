/*
 * Pairs an NGUI atlas with a Unity sprite array so an image can look up a sprite by name in either
 * source. Each lookup returns null when its source is unset, and clear drops both.
 */
using UnityEngine;

//=============================================================
// 構造体
//=============================================================
public struct AtlasSet
{
	public UIAtlas atlas;
	public Sprite[] spriteSheet;

	public AtlasSet(UIAtlas _atlas, Sprite[] sheet)
	{
		atlas = _atlas;
		spriteSheet = sheet;
	}

	public Sprite getSprite(string name)
	{
		Sprite spr = null;
		if(spriteSheet != null){
			spr = MyUtils.searchSprite(spriteSheet, name);
		}

		return spr;
	}

	public UISpriteData getUISprite(string name)
	{
		UISpriteData spr = null;
		if(atlas != null){
			spr = atlas.GetSprite(name);
		}

		return spr;
	}

	public void clear()
	{
		spriteSheet = null;
		atlas = null;
	}
}
