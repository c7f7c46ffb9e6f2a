/*
 * Slides a row of three deck views sideways as a carousel. The views sit one step apart, at minus,
 * zero and plus (Screen.width + MOVE_OFFSET). NextMove or PrevMove shifts all three by one step
 * over the interval, then rotates the Roulettes array and snaps the positions so the centre slot
 * is again at x 0. While a move runs, both arrow buttons are disabled and isMove is true.
 * Afterwards MainDeckManager is told the new index and reloads the texture of the view that
 * wrapped around.
 */
using UnityEngine;
using System.Collections;

public class MainDeckMove : MonoBehaviour
{
	/*----------------------------------*/
	//! define.
	/*----------------------------------*/
	public const float MOVE_OFFSET	= 277f;	//!< 動く横幅.

	/*----------------------------------*/
	//! @Param.
	/*----------------------------------*/
	private int sin;
	private GameObject Decks;				//!< 親.
	/// <summary>
	/// Index 0 is the left view, 1 the centre and 2 the right; Start fills it from the children of
	/// "Decks" in child order.
	/// </summary>
	private GameObject[] Roulettes			//!< ルーレットの子供.
		= new GameObject[3];				
	private UIButton LeftButton;			//!< 左ボタン.
	private UIButton RightButton;			//!< 右ボタン.
	private MainDeckManager DeckManager;	//!< デッキ管理.

	public bool isMove;						//!< ボタンの動いているかに伴った処理.

	/**
	* 右に移動 */
	IEnumerator NextMove( float interval = 1f)
	{
		float time = 0;
		// Disabling both arrows keeps a second move from starting before this one has rotated the
		// array.
		LeftButton.isEnabled = false;
		RightButton.isEnabled = false;
		isMove = true;

		float[] _offx = new float[3];
		float[] _vx = new float[3];
		for ( int i = 0; i < 3; i++ )
		{
			_offx[ i ] = Roulettes[ i ].transform.localPosition.x;
			_vx[ i ] = Screen.width + MOVE_OFFSET; 
		}

		while (time <= interval)
		{
			// Mathf.Lerp clamps time / interval to 1, so the angle runs from 0 to 90 and is cut to
			// an integer before Util.Instance.sin; val scales the whole step.
			float val = Util.Instance.sin((int)(Mathf.Lerp(0f, 90f, time / interval)));
			for( int i = 0; i < 3; i++ )
			{
				Roulettes[ i ].transform.localPosition = new Vector3( _offx[ i ] + ( val * _vx[ i ] ),
																	  Roulettes[ i ].transform.localPosition.y,
																	  Roulettes[ i ].transform.localPosition.z);
			}
			time += Time.deltaTime;
			yield return 0;
		}
		// The loop can end before the last frame reaches the full step, so exact positions are set
		// below. Moving right, the old right view wraps to the left slot, e.g. views A,B,C become
		// C,A,B.
		GameObject img = Roulettes[2];
		Roulettes[2] = Roulettes[1];
		Roulettes[1] = Roulettes[0];
		Roulettes[0] = img;
		Roulettes[0].transform.localPosition = new Vector3(-( Screen.width + MOVE_OFFSET),
															Roulettes[0].transform.localPosition.y,
															Roulettes[0].transform.localPosition.z);
		Roulettes[1].transform.localPosition = new Vector3( 0,
															Roulettes[1].transform.localPosition.y,
															Roulettes[1].transform.localPosition.z);
		Roulettes[2].transform.localPosition = new Vector3( Screen.width + MOVE_OFFSET,
															Roulettes[2].transform.localPosition.y,
															Roulettes[2].transform.localPosition.z);
		LeftButton.isEnabled = true;
		RightButton.isEnabled = true;
		isMove = false;
		DeckManager.SendIndex( false );
		// Slot 0 now holds the view that wrapped around, so only its texture is replaced.
		DeckManager.ChangeTexture( 0, Roulettes[ 0 ] );
		DeckManager.SetParameterLabel();
		DeckManager.SetSkill();
	}
	
	/**
	* 左に移動 */
	IEnumerator PrevMove( float interval = 1f)
	{
		float time = 0;
		LeftButton.isEnabled = false;
		RightButton.isEnabled = false;
		isMove = true;

		float[] _offx = new float[3];
		float[] _vx = new float[3];
		for ( int i = 0; i < 3; i++ )
		{
			_offx[ i ] = Roulettes[ i ].transform.localPosition.x;
			_vx[ i ] = -( Screen.width + MOVE_OFFSET); 
		}

		while (time <= interval)
		{
			float val = Util.Instance.sin((int)(Mathf.Lerp(0f, 90f, time / interval)));
			for( int i = 0; i < 3; i++ )
			{
				Roulettes[ i ].transform.localPosition = new Vector3( _offx[ i ] + ( val * _vx[ i ] ),
																	  Roulettes[ i ].transform.localPosition.y,
																	  Roulettes[ i ].transform.localPosition.z);
			}
			time += Time.deltaTime;
			yield return 0;
		}
		// Mirror of NextMove: A,B,C become B,C,A, and the wrapped view lands in slot 2, whose
		// texture is reloaded below.
		GameObject img = Roulettes[0];
		Roulettes[0] = Roulettes[1];
		Roulettes[1] = Roulettes[2];
		Roulettes[2] = img;
		Roulettes[0].transform.localPosition = new Vector3(-(Screen.width + MOVE_OFFSET),
															Roulettes[0].transform.localPosition.y,
															Roulettes[0].transform.localPosition.z);
		Roulettes[1].transform.localPosition = new Vector3(0,
															Roulettes[1].transform.localPosition.y,
															Roulettes[1].transform.localPosition.z);
		Roulettes[2].transform.localPosition = new Vector3(Screen.width + MOVE_OFFSET,
															Roulettes[2].transform.localPosition.y,
															Roulettes[2].transform.localPosition.z);
		LeftButton.isEnabled = true;
		RightButton.isEnabled = true;
		isMove = false;
		DeckManager.SendIndex( true );
		DeckManager.ChangeTexture( 2, Roulettes[ 2 ] );
		DeckManager.SetParameterLabel();
		DeckManager.SetSkill();
	}

	//--------------------------------------
	public void MapScrollNext()
	{
		// Each arrow press moves one step over 0.3 seconds.
		StartCoroutine(NextMove(0.3f));
	}

	//--------------------------------------
	public void MapScrollPrev()
	{
		StartCoroutine(PrevMove(0.3f));
	}

	//--------------------------------------
	// Use this for initialization
	//--------------------------------------
	private void Start()
	{
		Decks = GameObject.Find( "Decks" );
		for( int i = 0; i < Decks.transform.childCount; i++ )
		{
			Roulettes[ i ] = Decks.transform.GetChild( i ).gameObject;
		}
		LeftButton = GameObject.Find("YazirushiL").GetComponent<UIButton>();
		RightButton = GameObject.Find("YazirushiR").GetComponent<UIButton>();
		DeckManager = GameObject.Find( "MainDeckManager" ).GetComponent<MainDeckManager>();
	}
}
