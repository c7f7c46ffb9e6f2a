/*
 * Copies each card's piece image into its cell of one ARGB32 texture and writes the texture as PNG
 * to path, creating the folder if needed. Slots without image data leave their cell untouched.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Sugoroku.Api.Db.User;

/// <summary>
/// バトル用ルーレットの絵 (1024x1024、256 四方のマスを 4x4 に並べる) をパーティーのカードのピース画像から作り、PNG で書き出す。
/// </summary>
public class RoulettePieceCreator : MonoBehaviour
{
	const int PIECE_SIZE = 256;
	const int TEXTURE_SIZE = 1024;

	public void CreateRouletteBtlPiece(IList<UserCardTableEntity> cardList, string path)
	{
		Texture2D texture = new Texture2D(TEXTURE_SIZE, TEXTURE_SIZE, TextureFormat.ARGB32, false);
		int columns = TEXTURE_SIZE / PIECE_SIZE;
		Piece piece = new Piece();
		for (int i = 0; i < cardList.Count; i++)
		{
			// 助っ人などカードの無い枠は空けておく
			byte[] data = cardList[i].CardId > 0 ? piece.GetBuff2Index(cardList[i].CardId) : null;
			if (data == null) {
				continue;
			}
			Texture2D card = new Texture2D(PIECE_SIZE, PIECE_SIZE, TextureFormat.ARGB32, false);
			// LoadImage resizes the texture to the image's own size, so width and height here may
			// differ from PIECE_SIZE.
			card.LoadImage(data);
			// i 番目のマスは左下から右へ、上の段へと並ぶ
			int ox = (i % columns) * PIECE_SIZE;
			int oy = (i / columns) * PIECE_SIZE;
			for (int y = 0; y < PIECE_SIZE; y++) {
				for (int x = 0; x < PIECE_SIZE; x++) {
					// Nearest-pixel scaling into the 256 cell: for a 512-wide source, x = 10 reads
					// source x = 20.
					texture.SetPixel(ox + x, oy + y, card.GetPixel(x * card.width / PIECE_SIZE, y * card.height / PIECE_SIZE));
				}
			}
		}
		piece.Close();
		texture.Apply();
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, texture.EncodeToPNG());
	}
}
