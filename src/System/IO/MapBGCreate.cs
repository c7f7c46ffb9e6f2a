/*
 * Builds a tiled background from a map file: a static cache holds one loaded MapFile and its name,
 * and setMapBg turns its cells into Quad primitives sharing one material. Names are "MapBg" plus a
 * five-digit id, read from "bin/Map/". Asking for the loaded name again reuses the cached map; any
 * other name frees it first. The first instance to wake is remembered, and only that one deletes
 * the shared map file when destroyed. MapFile parses a buffer beginning "MAP": header integers at
 * fixed offsets, a table of 16-byte cell records, then compressed texture data.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapBGCreate : MonoBehaviour
{
	private static System.IO.MapFile map = null;
	public static bool loadMapFile(int mapId)
	{
		// E.g. id 12 gives "MapBg00012".
		string _mapName = "MapBg" + string.Format("{0:D5}", mapId);
		return loadMapFile(_mapName);
	}
	
	public static bool loadMapFile(string _mapName)
	{
		// A cache hit returns true even if the texture has already been released, which setMapBg
		// checks for.
		if(mapName != null && mapName.Equals(_mapName) == true)	return true;


		deleteMapFile();


		map = new System.IO.MapFile("bin/Map/" + _mapName);
		// A missing file or bad header leaves t2d null, so the map counts as not loaded and the
		// cache is cleared.
		if(map.t2d == null)
		{
			deleteMapFile();
			return false;
		}

		mapName = _mapName;
		return true;
	}
	
	public static void deleteMapFile()
	{
		if(map != null)
		{
			map.TextureDestroy();
			map = null;
		}
		mapName = null;

		MapGarbageCollectManager.gc();
	}
	
	
	// each instance
	private static string mapName = null;
	/// <summary>
	/// The first instance to wake; only it deletes the shared map file on destroy.
	/// </summary>
	private static MapBGCreate instance = null;
	
	private Material material = null;
	private List<GameObject> mapObjects = null;
	
	public void cleanUp(bool fDelMapFile)
	{
		if(mapObjects != null)
		{
			int num = mapObjects.Count;
			// Each quad's mesh reference is cleared before the object is destroyed.
			for(int i = num - 1; 0 <= i; --i)
			{
				MeshFilter mFilter = mapObjects[i].GetComponent<MeshFilter>();
				if(mFilter != null)
				{
					mFilter.mesh = null;
				}
				
				Object.Destroy(mapObjects[i]);
				mapObjects[i] = null;
			}
			mapObjects.Clear();
			mapObjects = null;
		}
		
		if(material != null)
		{
			// Only the reference is cleared; the texture is not destroyed here.
			material.mainTexture = null;
			Object.Destroy(material);
			material = null;
		}
		
		if(fDelMapFile == true)
			deleteMapFile();
		
		MapGarbageCollectManager.gc();
	}
	
	public bool setMapBg(int _mapId)
	{
		string _mapName = "MapBg" + string.Format("{0:D5}", _mapId);
		return setMapBg(_mapName);
	}
	
	public bool setMapBg(string _mapName)
	{
		if(loadMapFile(_mapName) == false)	return false;
		// Only null after TextureDestroy on a reused map, so the file is read again to get a
		// texture before the quads are built.
		if(map.t2d == null)
		{
			deleteMapFile();
			if(loadMapFile(_mapName) == false)	return false;
		}
		
		// Removes the previous quads but keeps the map just loaded.
		cleanUp(false);
		
		if(material == null)
		{
			material = new Material(Shader.Find("Unlit/Transparent"));
		}
		material.SetTexture ("_MainTex", map.t2d);

		// The material still holds the texture after the map drops its reference, so the quads
		// keep drawing.
		map.TextureDestroy();
		
		mapObjects = new List<GameObject>();
		
		for(int i = 0; i < map.cellnum; ++i)
		{
			GameObject planeGO = GameObject.CreatePrimitive(PrimitiveType.Quad);
			MeshFilter mFilter = planeGO.GetComponent<MeshFilter>();

			planeGO.name = i.ToString();
			
			// Both axes are divided by basesize.w. E.g. basesize.w 1024, cells 128x128 and a cell
			// at x 256, y 0 give u 0.25, width 0.125 and v (1024 - 128) / 1024 = 0.875, turning
			// rows counted from the top into UV from the bottom.
			float X_SIZE = (float)map.cellsize.w / map.basesize.w;
			float Y_SIZE = (float)map.cellsize.h / map.basesize.w;
			float x = map.Quad[i].x / map.basesize.w;
			float y = (map.basesize.w - (map.Quad[i].y + map.cellsize.h)) / map.basesize.w;

			// Order matches the vertices of Unity's built-in Quad: bottom-left, top-right,
			// bottom-right, top-left.
			Vector2[] uv = new Vector2[]{
								new Vector2(x,			y),
								new Vector2(x+X_SIZE,	y+Y_SIZE),
								new Vector2(x+X_SIZE,	y),
								new Vector2(x,			y+Y_SIZE)
								};
			// MeshFilter.mesh makes a copy for this object, so each quad keeps its own UVs.
			mFilter.mesh.uv = uv;
			
			// 100 pixels per unit, e.g. a 128-pixel cell becomes 1.28 units.
			planeGO.transform.localScale = new Vector3(map.cellsize.w * 0.01f, map.cellsize.h * 0.01f, 1.0f);
			MeshRenderer meshRenderer = planeGO.GetComponent<MeshRenderer>();
			meshRenderer.sharedMaterial = material;
			// The position comes from the first two integers of the cell record (stored as width
			// and height), the UV offset from the last two (x and y).
			planeGO.transform.position = new Vector3(map.Quad[i].width*0.01f, map.Quad[i].height*0.01f, 1.0f);

			MyUtils.setRelationShip(this.gameObject.transform, planeGO.transform, true);
			mapObjects.Add(planeGO);
		}

		return true;
	}

	public int getWidth()
	{
		if(map == null)	return 0;
		// 0 while no map is loaded.
		return map.size.w;
	}

	public int getHeight()
	{
		if(map == null)	return 0;
		return map.size.h;
	}


	private void Awake()
	{
		if(instance == null)	instance = this;
	}

	private void OnDestroy()
	{
		// Only the first instance deletes the shared map file.
		if(instance == this)
		{
			cleanUp(true);
			instance = null;
		}
	}
}


namespace System.IO
{
	public class MapFile
	{
		/// <summary>
		/// Header offsets: the cell-table size at 16, cell count at 20, map size at 24 and 28, cell
		/// size at 32 and 36.
		/// </summary>
		private const int CHUNKSIZE = 24;
		private byte[] buff;
		
		public MapFile(string filename)
		{
			buff = MyFileAccess.readCompressTextureData(filename);
			if(buff == null)
			{
				Log.i ("MapFile("+filename+"):Error Not Exist!!");
				return;
			}
			// On a bad header all fields keep their defaults and t2d stays null, which loadMapFile
			// treats as failure.
			if(HeaderCheck() == false)
			{
				return;
			}
			
			size = GetSize();
			cellinfobytesize = GetCellInfoByteSize();
			cellnum = GetCellNum();
			cellsize = GetCellSize();
			
			// Both use cellinfobytesize, so they must come after it.
			basesize = SrcTextureSize();
			t2d = GetTexture();
			
			Quad = new Rect[cellnum];
			for(int i=0;i<cellnum;i++)
			{
				Quad[i] = GetQuad(i);
			}
			
			// The buffer is dropped after parsing; only parsed values and the texture remain.
			Close();
		}
		
		public Texture2D t2d{get;set;}
		public readonly Size size;
		public readonly Size basesize;
		public readonly int cellinfobytesize;
		public readonly int cellnum;
		public readonly Size cellsize;
		public readonly Rect[] Quad;
		
		
		private bool HeaderCheck()
		{
			if(buff[0] == 'M' && buff[1] == 'A' && buff[2] == 'P')	return true;
			else	return false;
		}
		
		private Size GetSize()
		{
			int w,h;
			w = MyFileAccess.readInt(buff, CHUNKSIZE, true);
			h = MyFileAccess.readInt(buff, CHUNKSIZE+4, true);
			return new Size(w,h);
		}
		
		private int GetCellInfoByteSize()
		{
			return MyFileAccess.readInt(buff, 16, true);
		}
		
		private int GetCellNum()
		{
			return MyFileAccess.readInt(buff, 20, true);
		}
		
		private Size GetCellSize()
		{
			int w,h;
			w = MyFileAccess.readInt(buff, CHUNKSIZE+8, true);
			h = MyFileAccess.readInt(buff, CHUNKSIZE+12, true);
			return new Size(w,h);
		}
		
		private Size SrcTextureSize()
		{
			// Texture data starts after the cell table; its height is read one CHUNKSIZE further
			// in, and its width 4 bytes after that.
			int offset = cellinfobytesize + buff[5] + CHUNKSIZE;
			int w,h;
			w = (int)MyFileAccess.readUnsignedInt(buff, offset+CHUNKSIZE+4, true);
			h = (int)MyFileAccess.readUnsignedInt(buff, offset+CHUNKSIZE, true);
			return new Size(w,h);
		}
		
		private Texture2D GetTexture()
		{
			int offset = cellinfobytesize + buff[5] + CHUNKSIZE;
			// Everything from the offset to the end of the buffer is passed to the texture loader.
			byte[] bData = new byte[buff.Length - offset];
			Buffer.BlockCopy(buff, offset, bData, 0, buff.Length - offset);
			return MyFileAccess.loadCompressTexture(bData);
		}
		
		private Rect GetQuad(int index)
		{
			// E.g. index 2 starts at buff[5] + 24 + 32.
			int offset = buff[5] + CHUNKSIZE + index * 16;
			
			int w,h,x,y;
			w = MyFileAccess.readInt(buff,offset,true);
			h = MyFileAccess.readInt(buff,offset+4,true);
			x = MyFileAccess.readInt(buff,offset+8,true);
			y = MyFileAccess.readInt(buff,offset+12,true);
			return new Rect(x,y,w,h);
		}
		
		private void Close()
		{
			buff = null;
		}
		
		public void TextureDestroy()
		{
			// Only the reference is dropped; nothing is destroyed here.
			t2d = null;
			MapGarbageCollectManager.gc();
		}
	}
	
	public class Size
	{
		public int w;
		public int h;
		
		public Size(int w,int h)
		{
			this.w = w;this.h=h;
		}
	}
}
