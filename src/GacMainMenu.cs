/*
 * Downloads the banner image from the base server when the menu starts, wraps its texture in a
 * sprite and shows it at native pixel size.
 */
using UnityEngine;
using System.Collections;

public class GacMainMenu : MonoBehaviour {

	IEnumerator ImageLoad(string FilePath){
		using (WWW www = new WWW (FilePath)) {
			yield return www;

			//textureの取得とそれをもとにspriteを作成し、uiSpriteにそれを代入
			Sprite sprt = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
			UI2DSprite u2d = gameObject.transform.FindChild ("ScrollView").FindChild ("Grid").FindChild("Banner").GetComponent<UI2DSprite>();
			u2d.sprite2D = sprt;

			u2d.width = www.texture.width;
			u2d.height = www.texture.height;
			u2d.MakePixelPerfect ();
		}

	}

	// Use this for initialization
	void Start () {

		StartCoroutine (ImageLoad (InstManager.getBaseServer () + "/Gac/GacBanner.png"));
	}
}
