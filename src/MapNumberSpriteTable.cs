/*
 * Reference-counted cache of number sprite tables keyed by spriteKey. createTable returns the
 * cached table with that key after raising its count. Otherwise it loads the sheet and collects
 * key+"00" to key+"09" up to the first gap, then the optional key+"10" and key+"11". deleteTable
 * lowers the count and drops the table from the cache when it reaches zero. getSprite maps indexes
 * 0 to 9 to digits and 10 and above to the extra entries stored after them.
 */
using UnityEngine;
using System.Collections.Generic;




/** NUM Texture 管理用　本当js知らないけどnumのキャッシュみたいな　
 */
public class MapNumberSpriteTable
{
	/* ---------------------------------------- */
	private static List<MapNumberSpriteTable> tableList = new List<MapNumberSpriteTable>();

	public static MapNumberSpriteTable createTable( string sheetName , string spriteKey , MapResPath.ImageKind imageKind = default( MapResPath.ImageKind ) )
	{
		if( spriteKey == null )
		{
			return null;
		}

		/* 使われてるか？ */
		foreach(var table in tableList )
		{
			// Only spriteKey is compared, so a call with the same key but a different sheet
			// receives the cached table.
			if( spriteKey.Equals( table.spriteKey ) )
			{
				table.refCnt ++;
				return table;
			}
		}

		Sprite[] sheets = MapResPath.instance.loadSprites( sheetName , imageKind );
		if( sheets == null )
		{
			
			return null;
		}

		List<Sprite> spriteList = new List<Sprite>();
		Sprite spr;
		int i;

		int max = 0;
		// Digits must be contiguous from 00, e.g. finding 00 to 07 stops at 08 with max 8.
		for( i=0; i<10; i++ )
		{
			spr = MyUtils.searchSprite( sheets , spriteKey + string.Format( "{0:D2}" , i ) );
			if( spr == null )
			{
				break;
			}
			else
			{
				spriteList.Add( spr );
			}
			max ++;
		}

		//マイナス	数字は末尾
		spr = MyUtils.searchSprite( sheets , spriteKey + "10" );
		if( spr != null )
		{
			spriteList.Add( spr );
			// "11" is only looked up when "10" exists, so the extras always sit in that order.
			spr = MyUtils.searchSprite( sheets , spriteKey + "11" );
			if( spr != null )
			{
				spriteList.Add( spr );
			}
		}
		
		MapNumberSpriteTable t = null;
		// With no digit sprites the table is not created.
		if( max > 0 )
		{
			// A key with no digit sprites returns null and caches nothing.
			t = new MapNumberSpriteTable( spriteList.ToArray() , max , spriteKey ); 
			t.refCnt = 1;
			tableList.Add( t );
		}
		return t;
	}

	public static void deleteTable( MapNumberSpriteTable t )
	{
		if( t == null )
		{
			return ;
		}

		t.refCnt --;
		// A table that drops to zero leaves the cache, but release is not called on it here.
		if( t.refCnt <= 0 )
		{
			/* キャッシュも削除 */
			tableList.Remove( t );
		}
	}
	/* ---------------------------------------- */

	protected Sprite[] sprites;

	/** ヌメリックマックス、一部の数字のみ使うと特にいる */
	protected int 	length;
	protected int 	maxNum;
	protected string spriteKey;

	/** 自分は入らない */
	protected int	spriteBaseWidth;
	protected int	spriteBaseHeight;

	protected int refCnt;
	
	public MapNumberSpriteTable( Sprite[] _sprites , int _maxNum , string _key )
	{
		sprites = _sprites;
		maxNum	= _maxNum;

		length = 0;
		if( _sprites != null )
		{
			length = _sprites.Length;

			// The base size is the first sprite's rect minus 4, e.g. a 36x40 rect gives 32x36.
			spriteBaseWidth  = (int)_sprites[0].textureRect.width  - 4;
			spriteBaseHeight = (int)_sprites[0].textureRect.height - 4;
		}
		spriteKey = _key;

		refCnt = 0;
	}

	/** 後始末
	 */
	public void release()
	{
		sprites = null;
		length  = 0;
		spriteKey = null;

		refCnt = 0;
	}
	
	/*
	 * length + 0		マイナス数
	 * 
	 */
	public Sprite getSprite( int index )
	{
		if( index < 0 )
		{
			return null;
		}
		if( index < 10 )
		{
			if( index >= maxNum )
			{
				return null;
			}
		}
		else
		{
			// Extras follow the digits, e.g. with 8 digits index 10 maps to 8 and 11 maps to 9,
			// and the result is null when that entry was not loaded.
			index = maxNum + ( index - 10 );
			if( index >= length )
			{
				return null;
			}
		}

		return sprites[ index ];
	}

	public int	getWidth()
	{
		return spriteBaseWidth;
	}
	public int	getHeight()
	{
		return spriteBaseHeight;
	}
}
