using System;
using UnityEngine;

[Serializable]
public class MapImageNumber2D : MapEventImageNumber {
	/// <summary>
	/// sprite1枚での作成
	/// </summary>
	/// <param name="sprite"></param>
	/// <returns></returns>
	protected override MyImageBase createImage(Sprite sprite) {
		// Each digit becomes a UI2DSprite instead of an atlas UISprite.
		return MyUI2DSprite.createInstance(sprite);
	}

	/// <summary>
	/// atlas内のsprite指定での作成
	/// </summary>
	/// <param name="atlasSet"></param>
	/// <param name="sprName"></param>
	/// <returns></returns>
	protected override MyImageBase createImage(AtlasSet atlasSet, string sprName) {
		// Same as above, but the sprite is picked by name from an atlas set.
		return MyUI2DSprite.createInstance(atlasSet, sprName);
	}
}
