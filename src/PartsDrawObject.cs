/*
 * Merges all roulette parts that share one texture into a single mesh, drawn by one GameObject
 * with one material. Add and Sub accept only parts whose texture is the one in use, and Add with
 * another PartsDrawObject takes over that object's entries. A caller sets each part's viewAngle
 * with setViewAngle and its rotateAngle on the draw info, then calls updateMesh to rebuild the
 * geometry. dispose destroys the material, mesh and object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartsDrawObject
{
	public class RoulettePartsDrawInfo
	{
		public RouletteParts parts;

		public float viewAngle;

		public float rotateAngle;

		/// <summary>
		/// A negative angle means the part has no fixed angle: getTotalSetAngle skips such parts,
		/// and setViewAngle gives them the average angle instead.
		/// </summary>
		public float angle = -1f;

		public RoulettePartsDrawInfo(RouletteParts p, float ang)
		{
			parts = p;
			angle = ang;
			viewAngle = 0f;
			rotateAngle = 0f;
		}
	}

	private List<RoulettePartsDrawInfo> partsList;

	public GameObject gObj { get; private set; }

	public MeshRenderer meshRenderer { get; private set; }

	public MeshFilter meshFilter { get; private set; }

	public Texture2D texture { get; private set; }

	public PartsDrawObject(Texture2D tex, Shader rShader = null)
	{
		if (rShader == null)
		{
			rShader = Shader.Find("Unlit/Transparent");
		}
		initialize(tex, new Material(rShader));
	}

	public PartsDrawObject(Texture2D tex, Material mat)
	{
		initialize(tex, mat);
	}

	private void initialize(Texture2D tex, Material mat)
	{
		// With a null texture nothing is created, so gObj, the renderer and the part list stay
		// null.
		if (!(tex == null))
		{
			if (mat == null)
			{
				mat = new Material(Shader.Find("Unlit/Transparent"));
			}
			gObj = new GameObject("rp_" + tex.name);
			meshRenderer = gObj.AddComponent<MeshRenderer>();
			meshRenderer.material = mat;
			meshRenderer.material.mainTexture = tex;
			meshFilter = gObj.AddComponent<MeshFilter>();
			meshFilter.mesh = new Mesh();
			texture = tex;
			partsList = new List<RoulettePartsDrawInfo>();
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
			texture = null;
			partsList.Clear();
			partsList = null;
			UnityEngine.Object.Destroy(gObj);
			gObj = null;
		}
	}

	public bool isUsed(Texture2D tex)
	{
		if (tex == null || texture == null)
		{
			return false;
		}
		// True only when tex is the texture this object draws with. Add and Sub use this check so
		// that one mesh never mixes textures.
		return ((object)texture).Equals((object)tex);
	}

	public bool isUsed(Shader shader)
	{
		if (shader == null || meshRenderer == null)
		{
			return false;
		}
		if (meshRenderer.material == null)
		{
			return false;
		}
		return ((object)meshRenderer.material.shader).Equals((object)shader);
	}

	public RouletteParts getParts(int sortNo)
	{
		RoulettePartsDrawInfo partsDrawInfo = getPartsDrawInfo(sortNo);
		if (partsDrawInfo != null)
		{
			return partsDrawInfo.parts;
		}
		return null;
	}

	public RoulettePartsDrawInfo getPartsDrawInfo(int sortNo)
	{
		foreach (RoulettePartsDrawInfo parts in partsList)
		{
			if (parts != null && parts.parts != null && parts.parts.getSortNo() == sortNo)
			{
				return parts;
			}
		}
		return null;
	}

	public bool Add(RouletteParts parts, float angle = -1f)
	{
		if (parts == null)
		{
			return false;
		}
		if (!isUsed(parts.getTexture()))
		{
			return false;
		}
		partsList.Add(new RoulettePartsDrawInfo(parts, angle));
		return true;
	}

	public bool Add(RouletteParts parts, RoulettePartsDrawInfo pdi)
	{
		if (parts == null)
		{
			return false;
		}
		if (!isUsed(parts.getTexture()))
		{
			return false;
		}
		if (pdi == null)
		{
			Add(parts);
		}
		else
		{
			partsList.Add(pdi);
		}
		return true;
	}

	public bool Add(PartsDrawObject pdo)
	{
		if (pdo == null)
		{
			return false;
		}
		if (!isUsed(pdo.texture))
		{
			return false;
		}
		// The same RoulettePartsDrawInfo instances are added, not copies, so angle changes made
		// through either object show in both.
		partsList.AddRange(pdo.partsList);
		return true;
	}

	public void Sub(RouletteParts parts)
	{
		if (parts == null)
		{
			return;
		}
		if (!isUsed(parts.getTexture()))
		{
			return;
		}
		// Removes only the first entry that holds this part. The loop breaks right after Remove,
		// so the list is not enumerated again after it changes.
		foreach (RoulettePartsDrawInfo parts2 in partsList)
		{
			if (parts2 != null && parts.Equals(parts2.parts))
			{
				partsList.Remove(parts2);
				break;
			}
		}
	}

	public void setMaterialColor(Color color)
	{
		if (!(meshRenderer == null) && !(meshRenderer.material == null))
		{
			meshRenderer.material.color = color;
		}
	}

	public void setMaterialAlpha(float alpha)
	{
		if (meshRenderer == null || meshRenderer.material == null)
		{
			return;
		}
		// Alpha is clamped to 0..1 and the existing RGB is kept; for example, 1.5 becomes 1.
		if (alpha < 0f)
		{
			alpha = 0f;
		}
		else if (alpha > 1f)
		{
			alpha = 1f;
		}
		Color color = meshRenderer.material.color;
		color.a = alpha;
		meshRenderer.material.color = color;
	}

	public int getNum()
	{
		if (partsList == null)
		{
			return 0;
		}
		return partsList.Count;
	}

	public float getTotalSetAngle(ref int partsNum)
	{
		// Sums the angles of the parts that have a fixed angle and counts them in partsNum. For
		// example, angles 90, -1 and 60 return 150 with partsNum 2.
		partsNum = 0;
		float num = 0f;
		foreach (RoulettePartsDrawInfo parts in partsList)
		{
			if (parts != null && parts.angle >= 0f)
			{
				num += parts.angle;
				partsNum++;
			}
		}
		return num;
	}

	public void setViewAngle(float avgAngle)
	{
		foreach (RoulettePartsDrawInfo parts in partsList)
		{
			if (parts != null)
			{
				// Parts with a fixed angle keep it, and the rest share avgAngle. Call this before
				// updateMesh, which builds each part from its viewAngle.
				if (parts.angle >= 0f)
				{
					parts.viewAngle = parts.angle;
				}
				else
				{
					parts.viewAngle = avgAngle;
				}
			}
		}
	}

	public void changeTexture(Texture2D tex)
	{
		if (tex == null)
		{
			return;
		}
		foreach (RoulettePartsDrawInfo parts in partsList)
		{
			if (parts != null && parts.parts != null)
			{
				// Each part's own texture is updated as well, so later Add and Sub checks against
				// parts.getTexture() still match this object.
				parts.parts.setTexture(tex);
			}
		}
		texture = tex;
		meshRenderer.material.mainTexture = tex;
	}

	public void changeShader(Shader shader)
	{
		if (!(shader == null) && !(meshRenderer == null))
		{
			meshRenderer.material.shader = shader;
		}
	}

	public void reCreateMesh()
	{
		if (!(meshFilter == null))
		{
			meshFilter.mesh = new Mesh();
		}
	}

	public void updateMesh(float radius)
	{
		Mesh mesh = meshFilter.mesh;
		// Triangles are cleared first and assigned after the vertices, so the indices never point
		// past the current vertex array.
		mesh.triangles = null;
		mesh.vertices = null;
		mesh.uv = null;
		if (partsList.Count > 0)
		{
			List<Vector3> list = new List<Vector3>();
			List<Vector2> list2 = new List<Vector2>();
			List<int> list3 = new List<int>();
			foreach (RoulettePartsDrawInfo parts2 in partsList)
			{
				if (parts2 == null)
				{
					continue;
				}
				RouletteParts parts = parts2.parts;
				if (parts == null)
				{
					continue;
				}
				RoulettePartsMeshData meshData = parts.getMeshData(radius, parts2.viewAngle);
				if (meshData == null)
				{
					continue;
				}
				// The rotation is in whole degrees. A rotateAngle of 90 gives 270, 0 gives 0, and
				// 30.2 rounds up to 31 and gives 329.
				int num = (360 - Mathf.CeilToInt(parts2.rotateAngle)) % 360;
				Vector3[] vertices = meshData.vertices;
				for (int i = 0; i < vertices.Length; i++)
				{
					float x = vertices[i].x;
					float y = vertices[i].y;
					// Rotates x and y in 2D by num using Util's cos and sin; z is kept.
					list.Add(new Vector3(Util.Instance.cos(num) * x - Util.Instance.sin(num) * y, Util.Instance.cos(num) * y + Util.Instance.sin(num) * x, vertices[i].z));
				}
				list2.AddRange(meshData.uv);
				// This is the index of the part's first vertex. Each part's triangles index its
				// own vertices, so they are shifted by it; for example, a part that follows a
				// 4-vertex part maps its index 0 to 4.
				int num2 = list.Count - vertices.Length;
				int[] triangles = meshData.triangles;
				for (int j = 0; j < triangles.Length; j++)
				{
					list3.Add(triangles[j] + num2);
				}
			}
			mesh.vertices = list.ToArray();
			mesh.triangles = list3.ToArray();
			mesh.uv = list2.ToArray();
		}
		// Normals and bounds are recalculated even when no part contributed anything, which leaves
		// an empty mesh.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
	}
}
