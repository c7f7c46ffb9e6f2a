/*
 * Shows a player's circular card portrait: SetIcon looks up the card id for a player slot in save
 * data, builds a sprite from the loaded texture and applies it to the object named FaceIcon.
 */
using UnityEngine;

public class MapBtlFaceIcon : MonoBehaviour {

	private UI2DSprite u2d;

	// Use this for initialization
	void Start () {
		u2d = gameObject.GetComponent<UI2DSprite> ();
	}

	public void SetIcon(int cindex,int depth=10)
	{
		int cardId = SingletonMonoBehaviour<SaveManager> .Instance.sugorokudata.data.PlayerParam[cindex].CardId;
		Texture2D tex = Sugoroku.Card.CardUtility.LoadCircleImage(cardId);
		UI2DSprite myUi2d = GameObject.Find ("FaceIcon").GetComponent<UI2DSprite>();
		myUi2d.sprite2D = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0),100);
		myUi2d.depth = depth;
		myUi2d.MakePixelPerfect ();
		tex = null;
	}

	public void SetLeaderIcon(int depth=10)
	{
		SetIcon (6,depth);
	}
}
