//****************************************************************************
// メッシュデータ
//****************************************************************************
using UnityEngine;

public class RoulettePartsMeshData
{
	/// <summary>
	/// Holds one wedge mesh from RouletteParts.getMeshData; the arrays are stored as passed, not
	/// copied, and cannot be replaced after construction.
	/// </summary>
	public RoulettePartsMeshData(Vector3[] _vertices, int[] _triangles, Vector2[] _uv)
	{
		vertices	= _vertices;
		triangles	= _triangles;
		uv			= _uv;
	}

	public Vector3[] vertices { get; private set; }
	public int[] triangles { get; private set; }
	public Vector2[] uv { get; private set; }
}
