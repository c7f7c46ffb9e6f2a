/*
 * Describes one wheel wedge: a texture, an id, a pixel rectangle that picks one cell of a grid
 * over the texture, and the sort number RouletteDraw assigns. The setRoulettePartsData overloads
 * lead into the seven-argument one, which computes the cell rectangle. getMeshData then builds a
 * wedge-shaped mesh whose UVs sample that cell.
 */
using System.Collections.Generic;

using UnityEngine;

public class RouletteParts
{
	protected Texture2D partsTexture;
	protected int partsId = -1;
	protected Rect partsGrid;

	/// <summary>
	/// Position around the wheel; -1 until RouletteDraw sets it.
	/// </summary>
	private int sortNo = -1;
	
	private RouletteParts(Texture2D _texture, int _id)
	{
		setRoulettePartsData(_texture, _id, 0, 1, 1);
	}

	public RouletteParts(Texture2D _texture, int _id, int _uvIndex, int wnum, int hnum)
	{
		setRoulettePartsData(_texture, _id, _uvIndex, wnum, hnum);
	}

	public RouletteParts(Texture2D _texture, int _id, int _uvIndex, int wnum, int hnum, int pWidth, int pHeight)
	{
		if (wnum <= 0) {
			wnum = 1;
		}
		if (hnum <= 0) {
			hnum = 1;
		}

		setRoulettePartsData(_texture, _id, _uvIndex, wnum, hnum, pWidth, pHeight);
	}


	~RouletteParts()
	{
		partsTexture = null;
	}

	/// <summary>
	/// Keeps the current texture and cell size and recomputes the column and row counts from them
	/// before picking the new cell and id.
	/// </summary>
	public virtual void setRoulettePartsData(int _id, int _uvIndex)
	{
		if (partsTexture == null || _id < 0) {
			return;
		}

		int wnum = partsTexture.width / (int)partsGrid.width;
		int hnum = partsTexture.height / (int)partsGrid.height;

		setRoulettePartsData(partsTexture, _id, _uvIndex, wnum, hnum);
	}

	public virtual void setRoulettePartsData(Texture2D _texture, int _id, int _uvIndex, int wnum, int hnum)
	{
		if (_texture == null || _id < 0) {
			return;
		}
		if (wnum <= 0) {
			wnum = 1;
		}
		if (hnum <= 0) {
			hnum = 1;
		}

		setRoulettePartsData(_texture, _id, _uvIndex, wnum, hnum, _texture.width / wnum, _texture.height / hnum);
	}

	/// <summary>
	/// Cells count left to right and top to bottom, and y is flipped because texture coordinates
	/// start at the bottom. Example: a 512x512 texture in a 4x4 grid with index 5 gives x = 1*128 =
	/// 128 and y = 512 - (128 + 128) = 256. A null texture, a negative id or a non-positive size
	/// leaves the data unchanged; a negative index becomes 0.
	/// </summary>
	public virtual void setRoulettePartsData(Texture2D _texture, int _id, int _uvIndex, int wnum, int hnum, int pWidth, int pHeight)
	{
		if (_texture == null || _id < 0) {
			return;
		}

		if (pWidth <= 0 || pHeight <= 0) {
			return;
		}

		if (_uvIndex <= 0) {
			_uvIndex = 0;
		}

		partsTexture = _texture;
		partsId = _id;

		int w = pWidth;
		int h = pHeight;
		int x = _uvIndex % wnum * w;
		int y = _texture.height - (_uvIndex / wnum * h + h);		
		partsGrid = new Rect(x, y, w, h);
	}

	
	public virtual RoulettePartsMeshData getMeshData(float radius, float angle)
	{
		if (partsTexture == null) {
			return null;
		}
		// Returns null above 180. Up to 90 is drawn as one triangle, and anything beyond that adds
		// a side triangle on each edge.
		if (angle > 180.0f) {
			return null;
		}

		float meshRadius = radius * 0.01f;

		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		
		float viewAngle = angle;
		if (viewAngle > 90.0f) {
			viewAngle = 90.0f;
		}
		angle -= viewAngle;

		// Half-width of the top edge; the half angle is rounded up to a whole number before
		// Util.Instance.tan.
		float hw = Util.Instance.tan(Mathf.CeilToInt(viewAngle*0.5f)) * meshRadius;
		vertices.Add(new Vector3(-hw, meshRadius, 0));
		vertices.Add(new Vector3(hw, meshRadius, 0));
		vertices.Add(new Vector3(0, 0, 0));
		triangles.Add(0);
		triangles.Add(1);
		triangles.Add(2);

		float tx = (float)partsTexture.width;
		float ty = (float)partsTexture.height;
		float ox = partsGrid.x + partsGrid.width * 0.5f;
		
		float rw = Util.Instance.tan(Mathf.CeilToInt(viewAngle*0.5f)) * partsGrid.height * 2.0f;
		float ah = partsGrid.height;
		float lx = partsGrid.x + (partsGrid.width-rw)*0.5f;
		float uy = partsGrid.y;


		// 上から数ミリは重複して段差を誤魔化す
		uv.Add(new Vector2(lx / tx, (uy + ah - 4.0f) / ty));
		uv.Add(new Vector2((lx + rw) / tx, (uy + ah - 4.0f) / ty));
		uv.Add(new Vector2(ox / tx, uy / ty));


		// Example: angle 120 leaves 30 after the 90 cap. Halved to 15, that makes lang 30, and the
		// side triangles run from (±hw, meshRadius) down to (±hw, uw), sharing the apex.
		if (angle > 0.0f) {
			angle *= 0.5f;
			float lang = 45.0f - angle;
			float uw = Util.Instance.tan(Mathf.CeilToInt(lang)) * meshRadius;
			float av = Util.Instance.tan(Mathf.CeilToInt(lang)) * ah;

			// ３角部分追加
			vertices.Add(new Vector3(-hw, uw, 0));
			vertices.Add(new Vector3(-hw, meshRadius, 0));
			vertices.Add(new Vector3(0, 0, 0));

			triangles.Add(3);
			triangles.Add(4);
			triangles.Add(5);

			uv.Add(new Vector2(lx / tx, (uy + av) / ty));
			uv.Add(new Vector2(lx / tx, (uy + ah - 4.0f) / ty));
			uv.Add(new Vector2(ox / tx, uy / ty));


			// ３角部分追加
			vertices.Add(new Vector3(hw, meshRadius, 0));
			vertices.Add(new Vector3(hw, uw, 0));
			vertices.Add(new Vector3(0, 0, 0));

			triangles.Add(6);
			triangles.Add(7);
			triangles.Add(8);

			uv.Add(new Vector2((lx + rw) / tx, (uy + ah - 4.0f) / ty));
			uv.Add(new Vector2((lx + rw) / tx, (uy + av) / ty));
			uv.Add(new Vector2(ox / tx, uy / ty));
		}


		return new RoulettePartsMeshData(vertices.ToArray(), triangles.ToArray(), uv.ToArray());
	}


	public Texture2D getTexture()
	{
		return partsTexture;
	}

	public void setTexture(Texture2D tex)
	{
		if (tex == null) {
			return;
		}
		partsTexture = tex;
	}

	public int getPartsId()
	{
		return partsId;
	}

	public void setSortNo(int no)
	{
		sortNo = no;
	}

	public int getSortNo()
	{
		return sortNo;
	}
}
