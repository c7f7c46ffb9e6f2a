/*
 * Fades in a window showing one randomly chosen hint line for map or battle game-overs. play loads
 * the text file for the tips type, picks a line and sets the label; Update then raises the widget
 * alpha from 0 to 1 over 0.5 s while fFadeIn is true.
 */
using UnityEngine;

public class MapBtlEffGameOverTips : MonoBehaviour {

	public enum TipsType : int
	{
		Map = 0,
		Battle,
	};

	private const float FADE_TIME = 0.5f;

	private UIWidget		sprWindow;
	[SerializeField]
	private UILabel			lblTips;
	private float			playTime;
	private bool			fFadeIn;

	void Awake()
	{
		initialize();
	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( fFadeIn )
		{
			playTime += Time.deltaTime;
			// E.g. 0.25 s after play the alpha is 0.5; at 0.5 s it clamps to 1 and the fade stops.
			float fadeScale = playTime / FADE_TIME;
			if( fadeScale >= 1.0f )
			{
				fadeScale = 1.0f;
				fFadeIn = false;
			}

			if( sprWindow != null )
				sprWindow.alpha = fadeScale;
		}
	}

	public void initialize()
	{
		if (sprWindow == null)
		{
			sprWindow = this.gameObject.GetComponent<UIWidget>();
		}
		if (sprWindow != null)
		{
			sprWindow.alpha = 0.0f;
		}

		playTime = 0.0f;
		fFadeIn = false;
	}

	public void play( TipsType tType )
	{
		if( fFadeIn )
			return;

		fFadeIn = true;
		string[] csv = MyFileAccess.readText( "bin/MapBtlCommon/GameOverTips"+((int)tType).ToString()); 
		string	tipsText = null;
		if( csv != null )
		{
			int lineNum = 0;
			int tipsMax = csv.Length;
			if( tipsMax > 0 )
			{
				// A trailing empty line is not counted, so it is never picked.
				if( string.IsNullOrEmpty( csv[ tipsMax -1 ] ))
					tipsMax --;

				if( tipsMax > 1 )
					lineNum = Random.Range( 0, tipsMax );
				tipsText = csv[ lineNum ];
			}
			if( !string.IsNullOrEmpty( tipsText ))
			{
				// Literal backslash-n pairs in the file become real line breaks.
				tipsText = tipsText.Replace( "\\n", "\n");
			}
		}
		if( lblTips != null && !string.IsNullOrEmpty( tipsText) )
			lblTips.text = tipsText;
	}

	public bool isPlaying()
	{
		return fFadeIn;
	}
}
