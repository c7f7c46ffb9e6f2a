/*
 * Draws a number quad for each roulette part, combined into one mesh. The constructor stores the
 * texture and a default UV rect. initialize creates the GameObject, material and empty mesh, and
 * it must run before updateMesh. setLayer only moves the object in depth, and setView shows or
 * hides it.
 */
using System;
using UnityEngine;

[Serializable]
public class RoulettePartsNumberDraw
{
	public Texture2D texture;

	public TextureRectUV uv_start0;

	public GameObject gObj { get; private set; }

	public MeshRenderer meshRenderer { get; private set; }

	public MeshFilter meshFilter { get; private set; }

	public RoulettePartsNumberDraw(Texture2D tex)
	{
		if (texture == null)
		{
			texture = tex;
		}
		if (uv_start0 == null)
		{
			uv_start0 = new TextureRectUV(0, 896, 128, 128);
		}
	}

	public void initialize(Shader rShader = null)
	{
		if (!(texture == null) && uv_start0 != null)
		{
			gObj = new GameObject("r_num");
			if (rShader == null)
			{
				rShader = Shader.Find("Unlit/Transparent");
			}
			meshRenderer = gObj.AddComponent<MeshRenderer>();
			meshRenderer.material = new Material(rShader);
			meshRenderer.material.mainTexture = texture;
			meshFilter = gObj.AddComponent<MeshFilter>();
			meshFilter.mesh = new Mesh();
		}
	}

	public void dispose()
	{
		if (!(gObj == null))
		{
			meshRenderer.material.mainTexture = null;
			UnityEngine.Object.Destroy(meshRenderer.sharedMaterial);
			meshRenderer = null;
			UnityEngine.Object.Destroy(meshFilter.sharedMesh);
			meshFilter.mesh = null;
			meshFilter = null;
			UnityEngine.Object.Destroy(gObj);
			gObj = null;
		}
	}

	public void updateMesh(int partsNum, float radius, float[] angles)
	{
		Mesh mesh = meshFilter.mesh;
		mesh.triangles = null;
		mesh.vertices = null;
		mesh.uv = null;
		if (partsNum > 0)
		{
			System.Collections.Generic.List<Vector3> list = new System.Collections.Generic.List<Vector3>();
			System.Collections.Generic.List<Vector2> list2 = new System.Collections.Generic.List<Vector2>();
			System.Collections.Generic.List<int> list3 = new System.Collections.Generic.List<int>();
			Vector3[] array = new Vector3[4];
			int[] collection = new int[6] { 0, 1, 2, 1, 3, 2 };
			float num = radius * 0.01f;
			float num2 = (float)uv_start0.getWidth() * 0.4f;
			float num3 = (float)uv_start0.getHeight() * 0.4f;
			// With the default 128 by 128 rect, the quad is 51.2 units square and spans x -77.6 to
			// -26.4 and y 221.6 to 170.4 before rotation.
			float num4 = (0f - num2) * 0.5f - 52f;
			float num5 = num3 * 0.5f + 196f;
			array[0] = new Vector3(num4, num5, 0f);
			array[1] = new Vector3(num4 + num2, num5, 0f);
			array[2] = new Vector3(num4, num5 - num3, 0f);
			array[3] = new Vector3(num4 + num2, num5 - num3, 0f);
			for (int i = 0; i < partsNum; i++)
			{
				// Each quad is turned the same way as a part in PartsDrawObject.updateMesh, so
				// angles[i] of 90 gives 270. angles must hold at least partsNum values.
				int num6 = (360 - Mathf.CeilToInt(angles[i])) % 360;
				int num7 = i + 1;
				// The cell number is i + 1, capped at 7 from the seventh part on.
				if (num7 > 7)
				{
					num7 = 7;
				}
				for (int j = 0; j < array.Length; j++)
				{
					float x = array[j].x;
					float y = array[j].y;
					list.Add(new Vector3(Util.Instance.cos(num6) * x - Util.Instance.sin(num6) * y, Util.Instance.cos(num6) * y + Util.Instance.sin(num6) * x, array[j].z));
				}
				// Cells run five per row. Numbers 1 to 4 take columns 1 to 4 of row 0, 5 takes
				// column 0 of row -1, and 7 takes column 2 of row -1.
				list2.AddRange(uv_start0.getUV(texture, num7 % 5, -(num7 / 5)));
				// The index of this quad's first vertex. The shared two-triangle pattern is offset
				// by it.
				int num8 = list.Count - array.Length;
				for (int k = 0; k < collection.Length; k++)
				{
					list3.Add(collection[k] + num8);
				}
			}
			mesh.vertices = list.ToArray();
			mesh.triangles = list3.ToArray();
			mesh.uv = list2.ToArray();
		}
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
	}

	public void setLayer(float depth)
	{
		if (!(gObj == null))
		{
			gObj.transform.localPosition = new Vector3(0f, 0f, depth);
		}
	}

	public void setView(bool flag)
	{
		if (meshRenderer != null)
		{
			meshRenderer.enabled = flag;
		}
	}
}
