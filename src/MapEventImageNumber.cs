/*
 * Digit display built from a reference-counted number sprite table. attachNumberSprites creates
 * one MyImageText with an image for each digit slot, plus one more for the sign mark when fMarkOn
 * is set. Every image starts with digit 0's sprite. When the mark is on, setDigitView shifts every
 * position up by one, so mark position -1 lands in slot 0. setValue writes table entry 11 or 10
 * into that slot depending on the sign. detachNumberSprites deletes the text and gives back the
 * table reference.
 */
using UnityEngine;


/** サイズ固定のUVで数字を扱う,表示の際は2Dオブジェクトを使う
 */
[System.Serializable]
public class MapEventImageNumber : MapImageNumberBase {
	
	/* ---------------------------------------- */
	
	public MyImageText textSprite {
		get;
		protected set;
	}

	/* ---------------------------------------- */
	/** 管理用 */
	protected MapNumberSpriteTable spriteTable;

	[SerializeField]
	protected MapResPath.ImageKind	imageKind;

	[SerializeField]
	protected bool	fMarkOn = true;

	[SerializeField]
	protected string spriteSheetName = "MapEventEffect";

	[SerializeField]
	protected string spriteKey = "MapEventNum00";
	/* ---------------------------------------- */


	protected override void attachNumberSprites( int depth )
	{
		textSprite = MyImageText.createInstance( 0, 0, depth, gObj , GraphicsDefine.Anchor.Center );

		// A table that is already set is kept, which lets a subclass choose the table before
		// calling this method.
		if( spriteTable == null )
		{
			spriteTable  = MapNumberSpriteTable.createTable( spriteSheetName , spriteKey , imageKind );
			if( spriteTable == null )
			{
				Log.i ("Error!! No Load Sprite attachNumberSprites" );
				return ;
			}
		}

		if( maxDigit > 0 )
		{
			// For example, maxDigit 3 with the mark on creates 4 images.
			int digit = maxDigit;
			if( fMarkOn )
			{
				digit ++;
			}
			
			Sprite sprite = spriteTable.getSprite( 0 );

			for( int i=0; i<digit; i++ )
			{
				MyImageBase sImage = createImage( sprite );
				if( sImage != null )
				{
					sImage.setViewSize( viewWidth , viewHeight );
					textSprite.attachSprite( sImage );
				}
			}
		}
	}

	protected override void detachNumberSprites()
	{
		if( textSprite != null )
		{
			MyImageText.deleteInstance( textSprite );
			textSprite = null;
		}
		if( spriteTable != null )
		{
			MapNumberSpriteTable.deleteTable( spriteTable );
			spriteTable = null;
		}
	}

	/** 必要に応じて0を代入（桁数が増えた際とか） */
	public override void setDigitView( int digit , int num , bool flag  )
	{
		if( textSprite == null )
		{
			return ;
		}
		if( spriteTable == null )
		{
			return ;
		}

		int sprMax= maxDigit;
		if( fMarkOn )
		{
			// After the shift the range check works on slot indexes, e.g. maxDigit 3 with the mark
			// gives sprMax 4, so digit -1 maps to slot 0 and is accepted, while digit 3 maps to 4
			// and is rejected.
			digit ++;
			sprMax ++;
		}

		if( digit < 0 || digit >= sprMax )
		{
			return;
		}
		if( flag )
		{
			// Both branches use the same sprite; the last argument is false when an explicit view
			// size is set and true otherwise.
			if( viewWidth > 0 || viewHeight > 0 )
			{
				Sprite sprite = spriteTable.getSprite( num );
				textSprite.changeSprite( digit , sprite, false );
			}
			else
			{
				Sprite sprite = spriteTable.getSprite( num );
				textSprite.changeSprite( digit , sprite , true );
			}
		}
		// With flag false the slot is only hidden, and its sprite is left unchanged.
		textSprite.setActive( digit , flag );
	}

	override public void setValue( int value )
	{
		base.setValue( value );

		if( fMarkOn )
		{
			// The sign is read from nowValue after base.setValue has updated it.
			if( nowValue < 0 )
			{
				setDigitView( -1 , 11 , true );
			}
			else
			{
				setDigitView( -1 , 10 , true );
			}
		}
	}

	virtual public void setColor( Color color )
	{
		if( textSprite == null )
		{
			return ;
		}
		textSprite.setColor( -1 , color );
	}
	
	public void setPosition( float x , float y , GraphicsDefine.Anchor anchor = GraphicsDefine.Anchor.None )
	{
		if( textSprite == null )
		{
			return ;
		}
		textSprite.setPosition( x , y , anchor );
	}
	public void addPosition( float x , float y )
	{
		if( textSprite == null )
		{
			return ;
		}
		textSprite.addPosition( x , y );
	}

	public int getWidth()
	{
		if( textSprite != null )
		{
			return textSprite.getWidth();
		}
		return 0;
	}
	public int getHeight()
	{
		if( textSprite != null )
		{
			return textSprite.getHeight();
		}
		return 0;
	}

	public void setMarkOn(bool flag)
	{
		if( fMarkOn == flag )
		{
			return;
		}
		
		// The flag is stored even when no sprites exist yet, so a later attachNumberSprites builds
		// the right slot count.
		fMarkOn = flag;

		if( spriteTable == null || textSprite == null)
		{
			return ;
		}
		
		if( flag )
		{
			Sprite sprite = spriteTable.getSprite( 0 );
			MyImageBase sImage = createImage( sprite );
			if( sImage != null )
			{
				sImage.setViewSize( viewWidth , viewHeight );
				textSprite.attachSprite( sImage );
			}
		}
		else
		{
			// Turning the mark off detaches through index -1, and the redraw below then repaints
			// the remaining slots.
			textSprite.detachSprite( -1 );
		}

		//再描画
		setValue( nowValue );
	}

    virtual protected MyImageBase createImage( Sprite sprite )
    {
        return MySpriteRenderer.createInstance( sprite, 0, 0 );
    }

	virtual protected MyImageBase createImage( AtlasSet atlasSet , string sprName )
	{
        return MySpriteRenderer.createInstance( atlasSet , sprName , 0 , 0 );
	}
	/* ---------------------------------------- */
	/* ---------------------------------------- */
}
