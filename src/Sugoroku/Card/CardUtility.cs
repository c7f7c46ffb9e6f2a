/*
 * Static helpers for card artwork. Four loaders each read an image blob by card id from their own
 * data source (Chara, Circle, Piece, Thumb), size a texture from header bytes and decode the blob
 * into it. The remaining helpers map rarity and element numbers to emblem names and to background
 * resources.
 */
using System;
using UnityEngine;

namespace Sugoroku.Card
{
	public class CardUtility
	{
		public CardUtility ()
		{
		}

	public static Texture2D LoadCharacterImage(int cardId)
	{
		Chara DBconnect = new Chara();	//Chara Data

		//get Chara Data
		byte[] buff = DBconnect.GetBuff2Index(cardId);	//DB data

		int width;
		int height;

		// Bytes 16–19 are reversed before BitConverter reads them, so on a little-endian host they
		// are taken as a big-endian int. A buffer shorter than 24 bytes throws
		// IndexOutOfRangeException here.
		byte[] widthBuff = new byte[4]{ buff[19], buff[18], buff[17], buff[16] };
		width = BitConverter.ToInt32(widthBuff, 0);

		byte[] heightBuff = new byte[4]{ buff[23], buff[22], buff[21], buff[20] };
		height = BitConverter.ToInt32(heightBuff, 0);

		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		// LoadImage decodes the whole buffer, so the blob must be an encoded image, such as PNG or
		// JPG, that Unity can read.
		texture.LoadImage(buff);

		DBconnect.Close();	//close DB

		return texture;
	}

	/// <summary>
	/// Same steps as LoadCharacterImage with a different data source; LoadPieceImage and
	/// LoadThumbnailImage follow the same pattern.
	/// </summary>
	public static Texture2D LoadCircleImage(int cardId)
	{
		Circle DBconnect = new Circle();	//Circle Data
		
		//get Circle Data
		byte[] buff = DBconnect.GetBuff2Index(cardId);	//DB data
		
		int width;
		int height;
		
		byte[] widthBuff = new byte[4]{ buff[19], buff[18], buff[17], buff[16] };
		width = BitConverter.ToInt32(widthBuff, 0);
		
		byte[] heightBuff = new byte[4]{ buff[23], buff[22], buff[21], buff[20] };
		height = BitConverter.ToInt32(heightBuff, 0);
		
		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		texture.LoadImage(buff);
		
		DBconnect.Close();	//close DB

		return texture;
	}

	public static Texture2D LoadPieceImage(int cardId)
	{
		Piece DBconnect = new Piece();	//Piece Data
		
		//get Piece Data
		byte[] buff = DBconnect.GetBuff2Index(cardId);	//DB data
		
		int width;
		int height;
		
		byte[] widthBuff = new byte[4]{ buff[19], buff[18], buff[17], buff[16] };
		width = BitConverter.ToInt32(widthBuff, 0);
		
		byte[] heightBuff = new byte[4]{ buff[23], buff[22], buff[21], buff[20] };
		height = BitConverter.ToInt32(heightBuff, 0);
		
		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		texture.LoadImage(buff);
		
		DBconnect.Close();	//close DB

		return texture;
	}

	public static Texture2D LoadThumbnailImage(int cardId)
	{
		Thumb DBconnect = new Thumb();	//Thumbnail Data
		
		//get Thumbnail Data
		byte[] buff = DBconnect.GetBuff2Index(cardId);	//DB data
		
		int width;
		int height;
		
		byte[] widthBuff = new byte[4]{ buff[19], buff[18], buff[17], buff[16] };
		width = BitConverter.ToInt32(widthBuff, 0);
		
		byte[] heightBuff = new byte[4]{ buff[23], buff[22], buff[21], buff[20] };
		height = BitConverter.ToInt32(heightBuff, 0);
		
		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		texture.LoadImage(buff);
		
		DBconnect.Close();	//close DB

		return texture;
	}
	
	public const string Path_N = "N";
	public const string Path_R = "R";
	public const string Path_SR = "SR";
	public const string Path_UR = "UR";
	public const string Path_XR = "XR";

	/// <summary>
	/// Builds "emblem_&lt;rank&gt;_&lt;element&gt;" with the element padded to two digits: rarity 3
	/// and element 5 give "emblem_SR_05". A rarity outside 1–5 leaves the rank empty, giving
	/// "emblem__05".
	/// </summary>
	public static string GetEmblemImageName(int rarity, sbyte element)
	{

		string rankName = string.Empty;
		switch (rarity)
		{
		case 1:
			rankName = "N";
			break;
		case 2:
			rankName = "R";
			break;
		case 3:
			rankName = Path_SR;
			break;
		case 4:
			rankName = Path_UR;
			break;
		case 5:
			rankName = Path_XR;
			break;
		}
		return string.Format("emblem_{0}_{1:D2}", rankName, element);
	}

	public static Texture2D LoadBackgroundImage(int rarity)
	{
		string rarityText = string.Empty;
		
		// Only rarity 3 and 4 get their own background; 1, 2 and every other value, including 5,
		// load the R image.
		switch (rarity)
		{
		case 1:	//N
			rarityText = "R";
			break;
		case 2:	//R
			rarityText = "R";
			break;
		case 3:	//SR
			rarityText = Path_SR;
			break;
		case 4:	//UR
			rarityText = Path_UR;
			break;
		default:	//XR
			rarityText = "R";
			break;
		}
		
		// Resources.Load returns null if no asset exists at this path under a Resources folder.
		return (Texture2D)Resources.Load("Image/Card/Background/SceneBackground_" + rarityText);
	}
}
}
