/*
 * Test subclass: Start loads the piece texture, "MapPiece" unless set, and "BtlRoulette", fills
 * the draw with six parts and starts touch input. Update watches action.isRotation to clear the
 * white highlight when a spin begins and to highlight the stopped segment when it ends, and pulses
 * the white alpha on a two-second cycle. OnReverseRoulette switches between the two textures,
 * seven parts each, and updates the action's division count.
 */
using System;
using UnityEngine;

// −−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−
/// <summary>
/// ルーレット動作確認用
/// </summary>
// −−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−
public class TestRoulette : RouletteTouchEvent3DManager
{
	// member -----------------------------
	// dispParams
	public bool f3DMode = false;
	public string pieceTexturePath = null;

	// texture change
	private Texture2D nowTex;
	private Texture2D btlTestTex;
	private bool fReverse = false;


	
	// 処理 -------------------------------

	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// ロードされるpieceTextureを決定
		if(pieceTexturePath == null || pieceTexturePath.Equals(string.Empty) == true)
		{
			// Set after base.Awake but before Start, which loads it.
			pieceTexturePath = "MapPiece";
		}
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	public override void Start()
	{
		base.Start();

		if(draw != null)
		{
			// テクスチャ読み込み
			nowTex = MapResPath.instance.loadTexture(pieceTexturePath, MapResPath.ImageKind.Roulette);
			btlTestTex = MapResPath.instance.loadTexture("BtlRoulette", MapResPath.ImageKind.Roulette);

			if(nowTex != null)
			{
				nowTex.filterMode = FilterMode.Point;
			}

			// 表示部品登録
			for(int i = 0; i < 6; i++)
			{
				RouletteParts parts = new RouletteParts(nowTex, i, i, 2, 3);
				draw.AddParts(parts);
			}
		}

		if(action != null)
		{
			// Division count follows the parts count, six here.
			action.setDevisionCount(draw.getPartsNum());
		}

		fValueUpdate = false;
		hitSortNo = -1;
		fReverse = false;

		// 入力開始
		startTouch();
	}

	private float blinkTime = 0.0f;
	private int hitSortNo = -1;
	private bool fValueUpdate = false, fBlinkOff = false;

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		base.Update();


		// fValueUpdate is true while spinning; these two checks detect the start and end of a
		// spin.
		if(fValueUpdate == false && action.isRotation() == true)
		{
			// 回転が始まったら

			// 白点滅を停止させる
			draw.SubWhiteParts(hitSortNo);
			hitSortNo = -1;

			fValueUpdate = true;
		}
		if(fValueUpdate == true && action.isRotation() == false)
		{
			// 回転が止まったら
		
			hitSortNo = action.getStopValue();
			int partsId = draw.getPartsId(hitSortNo);

			// 白点灯
			draw.AddWhiteParts(hitSortNo);

			fValueUpdate = false;
		}

		if(draw != null)
		{
			// 白点滅
			blinkTime += Time.deltaTime;
			// A triangle wave from 0 up to 1 and back over 2 s, e.g. blinkTime 1.5 gives alpha
			// 0.5.
			if(blinkTime > 2.0f)	blinkTime -= 2.0f;

			if(blinkTime < 1.0f)
			{
				draw.setWhiteAlpha(blinkTime);
			}
			else
			{
				draw.setWhiteAlpha(2.0f - blinkTime);
			}
		}
	}



	/// <summary>
	/// ルーレットの画像を切り替える
	/// </summary>
	protected override void OnReverseRoulette()
	{
		if(draw == null || action == null)	return;

		// Toggled at each flip's halfway point, so two flips bring back the first texture.
		fReverse = (!fReverse);
		draw.clearAllParts();

		if(fReverse == true)
		{
			// 表示部品登録
			for(int i = 0; i < 7; i++)
			{
				RouletteParts parts = new RouletteParts(btlTestTex, i, i, 2, 4);
				draw.AddParts(parts);
			}

			// 表示番号描画
			draw.setViewNumber(true);
		}
		else
		{
			// 表示部品登録
			for(int i = 0; i < 7; i++)
			{
				RouletteParts parts = new RouletteParts(nowTex, i, i, 2, 4);
				draw.AddParts(parts);
			}

			// 表示番号描画
			draw.setViewNumber(false);
		}

		// Keeps the division count in step with the seven new parts.
		action.setDevisionCount(draw.getPartsNum());
	}
}
