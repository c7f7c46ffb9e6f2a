/*
 * Reads and writes files under Unity's persistent data path, falls back to Resources for reads,
 * and decodes byte arrays into numbers, textures and sprites. convertDataPath joins the persistent
 * path and a name with one slash, and convertResPath strips a leading slash for Resources.
 * isExistFile creates missing parent folders before it checks, so every read and the timestamp
 * check can create directories. Writes first ask MemoryChecker for free space, and they do nothing
 * on a bad name, on null data or when space is short. The fixed-width readers share one static
 * 8-byte buffer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;


public class MyFileAccess {

	private const string BINARY_EXT = ".bytes";
	private const string TEXT_EXT = ".txt";
	private const string COMPRESS_NAME = "_etc";

    /// <summary>
    /// Scratch buffer that the read helpers copy bytes into before converting them; eight bytes fit
    /// the widest type, long.
    /// </summary>
    static byte[] tmpConvertData = new byte[8];

//--------------------------------------------------------------
	#region ルート情報

	/// <summary>
	/// 末尾の"/"を削除するかを指定する
	/// </summary>
	/// <returns>整形後のパス</returns>
	/// <param name="path">整形パス</param>
	/// <param name="fDelete">TRUE:削除する　FALSE:付加する</param>	
	static string convertPathName( string name, bool fDelete )
	{
		if( name == null ){ return null; }
		
		// Only a slash at index 0 counts. With fDelete false, "a/b" becomes "/a/b". With fDelete
		// true, "/a/b" becomes "a/b", and only one leading slash is removed.
		int index = name.IndexOf("/");
		
		if(fDelete){ 
			// /削除
			if( index == 0){
				name = name.Substring(1);
			}
		} else {
			// /付加
			if( index != 0){
				name = "/" + name;
			}
		}
		return name;
	}
	
	/// <summary> 
	/// データの保存用ルートパスの取得
	/// </summary>
	static string convertDataPath(string name)
	{
		// e.g. "save/data" becomes the persistent data path followed by "/save/data".
		return Application.persistentDataPath + convertPathName(name, false);
	}
	
	/// <summary>
	/// リソース内のルートパスの取得
	/// </summary>
	static string convertResPath(string name)
	{
		return convertPathName(name, true);
	}
	
	#endregion
	
	#region ディレクトリ情報
	/// <summary>
	/// 指定したディレクトリパスが存在するかを返す
	/// 必要なら作成する
	/// 末尾にスラッシュは必要なし
	/// </summary>
	public static bool isExistsDirectory(string[] paths, bool fCreate)
	{
		if( paths == null ){
			return false;
		}

		// An empty array counts as existing, and null entries are skipped, so a caller can blank
		// out entries it wants ignored.
		int eNum = paths.Length;
		if( eNum <= 0 ){ 
			return true;
		}

		string tmpPath = UnityEngine.Application.persistentDataPath;
		for( int i=0; i<eNum; i++ ){
			if( paths[i] == null ){
				continue;
			}
			// Each entry extends the previous path, so {"a","b"} checks persistentDataPath/a and
			// then persistentDataPath/a/b, creating each in turn when fCreate is set.
			tmpPath = tmpPath + "/" + paths[i];

			if( !Directory.Exists(tmpPath)){
				if( !fCreate ){ return false;}
				Directory.CreateDirectory(tmpPath);
			}
		}
		return true;
	}
	#endregion

    public static bool isExistFile(string name)
    {
        if (name == null)
        {
            return false;
        }

        //アクセスする前にディレクトリを作成しておく
        string[] strTags = name.Split(new char[] { "/"[0] });
        if (strTags != null)
        {
            if (1 < strTags.Length)
            {
                // The last segment is the file name, so it is blanked before folders are created;
                // "save/user.bytes" creates the "save" folder and then tests for the file.
                strTags[strTags.Length - 1] = null;
                if (!isExistsDirectory(strTags, true))
                {
                    return false;
                }
            }
        }
        name = convertDataPath(name);
        return File.Exists(name);
    }
	
//--------------------------------------------------------------
// 空きをチェックする
	public static bool checkFreeMemory(long size)
	{
		// size is checked as passed; writeBinary passes a byte count and writeText a character
		// count.
		return MemoryChecker.isExistFreeSpace(UnityEngine.Application.persistentDataPath, size);
	}
	
//--------------------------------------------------------------
//タイムスタンプチェック
	//checkDate以降、書き込みされていないか
	public static bool checkUpdateTimeStamp( string name, string path, DateTime checkDate )
	{
		string str = null;
		if( !string.IsNullOrEmpty( path ) )
		{
			// path and name are joined with a slash unless path is null or empty.
			str = path + "/" + name;
		}
		else
		{
			str = name;
		}

		if( !isExistFile(str) ){ 
			return false;
		}

		DateTime gameDate = File.GetLastWriteTime( convertDataPath( str ) );
		Log.i(" >> MyFileAccess:checkUpdateTimeStamp CHK00001 :" + checkDate.ToString() + "/" + gameDate.ToString() );

		// A missing file returns false above; otherwise the result is DateManager.isPastPeriod
		// applied to the file's last write time and checkDate.
		return DateManager.isPastPeriod( gameDate, checkDate );
	}
//--------------------------------------------------------------
	#region ファイル操作
	/// <summary>
	/// バイナリファイルの読み込み
	/// （保存先、extension、resource のいずれかに存在すれば取得する）
	/// extensionを指定した場合は、nameにextensionは付けない
	/// </summary>
	public static byte[] readBinary(string name, string ext = null)
    {
        // A null or empty name returns null without touching the file system.
        if (name == null || name.Equals(String.Empty))
        {
            return null;
        }

        Log.i("readBinary(" + name + ") Start");

        byte[] binary = null;

        // With an explicit extension, only the persistent data path is searched, with no Resources
        // fallback.
        if (ext != null)
        {
            // extension処理
            if (isExistFile(name + ext))
            {
                name = convertDataPath(name + ext);
                using (FileStream stream = new FileStream(name, FileMode.Open, FileAccess.Read))
                {
                    // The whole file is read into one array sized from the stream length.
                    binary = new byte[stream.Length];
                    stream.Read(binary, 0, binary.Length);
                }
            }
        }
        else if (isExistFile(name + BINARY_EXT))
        {
            // データの保存先優先
            name = convertDataPath(name + BINARY_EXT);
            using (FileStream stream = new FileStream(name, FileMode.Open, FileAccess.Read))
            {
                binary = new byte[stream.Length];
                stream.Read(binary, 0, binary.Length);
            }
        }
        else
        {
            // resourcesは\なしで/つき
            name = convertResPath(name);
            // Resources.Load takes the name without an extension and without a leading slash, and
            // the asset's raw bytes are returned.
            TextAsset txtAsset = Resources.Load<TextAsset>(name);
            if (txtAsset != null)
            {
                binary = txtAsset.bytes;
                txtAsset = null;
            }
        }
        if (binary == null)
        {
            // name now holds the converted path, so the log shows where the last lookup was made.
            Log.i("readBinary(" + name + ") Error!!");
        }
        return binary;
    }

	/// <summary>
	/// テキストファイルの読み込み
	/// （保存先、resource のいずれかに存在すれば取得する）
	/// </summary>
	public static string[] readText(string name)
    {
        if (name == null || name.Equals(String.Empty))
        {
            return null;
        }

        Log.i("readText(" + name + ") Start");

        string[] text = null;
        // Lines from the saved file come back without line breaks. Lines from Resources are split
        // on '\n' only, so any '\r' before it stays, and text ending in a newline yields a final
        // empty entry.
        if (isExistFile(name + TEXT_EXT))
        {
            // 保存先優先
            List<string> cList = new List<string>();
            name = convertDataPath(name + TEXT_EXT);
            // The file is read as UTF-8, the same encoding StreamWriter uses by default in
            // writeText.
            StreamReader sr = new StreamReader(name, System.Text.Encoding.GetEncoding("UTF-8"));
            while (sr.Peek() >= 0)
            {
                string str = sr.ReadLine();
                // ReadLine strips the line break, and a "\n" is then added back. The loop below
                // cuts each line at its first "\n".
                cList.Add(str + "\n");
            }
            sr.Close();
            text = cList.ToArray();
            cList.Clear();
            cList = null;

            //--------------
            //  末尾の無駄行の削除
            {
                if (text != null)
                {
                    for (int j = 0, eNum = text.Length; j < eNum; j++)
                    {
                        int len = text[j].Length;
                        int foundFlag = text[j].IndexOf("\n"[0]);
                        if (0 <= foundFlag && foundFlag < len)
                        {
                            text[j] = text[j].Substring(0, foundFlag);
                        }
                    }
                }
            }
            //--------------

        }
        else
        {
            // resources
            name = convertResPath(name);
            TextAsset txtAsset = Resources.Load<TextAsset>(name);
            if (txtAsset != null)
            {
                text = txtAsset.text.Split("\n"[0]);
                txtAsset = null;
            }
        }
        if (text == null)
        {
            Log.i("readText(" + name + ") Error!!");
        }
        return text;
    }
	
	/// <summary>
	/// バイナリファイルの書き込み
	/// </summary>
	public static void writeBinary(string name, byte[] data)
    {
        // Writes to name plus ".bytes".
        writeBinary(name, BINARY_EXT, data);
    }

    /// <summary>
    /// バイナリファイルの書き込み
    /// extension付き
    /// </summary>
    public static void writeBinary(string name, string ext, byte[] data)
    {
        if (name == null || name.Equals(String.Empty))
        {
            return;
        }
        if (data == null)
        {
            return;
        }
        // The free-space check uses the raw data length and runs before the extension is resolved.
        if (!checkFreeMemory(data.Length))
        {
            return;
        }
        // ユースケースではextensionを付けるパターンがある
        if (ext == null)
        {
            ext = BINARY_EXT;
        }
        name = convertDataPath(name + ext);

        //MSフレームワークの標準クラスで書き込む
        using (FileStream ws = new FileStream(name, FileMode.Create, FileAccess.Write))
        {
            ws.Write(data, 0, data.Length);
            ws.Close();
        }

    }
	
	/// <summary>
	/// テキストファイルの書き込み
	/// </summary>
	public static void writeText(string name, string[] text)
	{
		if( name == null || name.Equals( String.Empty ) )
		{
			return ;
		}
		if( text == null ){ return; }

        //容量チェックでChar情報を使うので、再変換はかけない

		long charNum = 0;
		for( int i=0; i< text.Length; i++ )
		{
			// Counts UTF-16 characters across all lines as the size passed to the space check.
			charNum += text[i].ToCharArray().Length; 
		}
		if( !checkFreeMemory( charNum ) )
		{
			 return ;
		}
		//メモリ不足が発生しても書き込まれるので何もしない
		name = convertDataPath( name + TEXT_EXT );

		//MSフレームワークの標準クラスで書き込む
		StreamWriter ws = null;
		ws = new StreamWriter( name );
		if( ws == null )
		{
			return ;
		}
		// Each line gets a single '\n', so readText's saved-file path returns the same lines.
		for( int i=0; i< text.Length; i++ )
		{
			// C#の改行対応文字って、どっちだ？
			ws.Write( text[i] + "\n"[0] );
		}
		ws.Flush();
		ws.Close();
		ws = null;
	}
	
	/// <summary>
	/// ファイルの削除
	/// </summary>	
	public static void deleteFile(string name)
	{
		if(string.IsNullOrEmpty( name )){ return; }
		try{
			// No extension is added here, so name must include it, e.g. "save/user.bytes"; any
			// exception from the delete is swallowed.
			name = convertDataPath( name );
			File.Delete( name );
		} catch ( Exception ){
		}
	}
	#endregion

	/// <summary>
	/// 2バイトデータの取得
	/// </summary>
	public static short readShort(byte[] data, int index, bool isLittleEndian = true)
	{
		int typeSize = sizeof(short);
		// Returns 0 for null data or when fewer than two bytes remain after index.
		if (data == null || index + typeSize > data.Length)
		{
			return 0;
		}
		Array.Copy(data, index, tmpConvertData, 0, typeSize);
		// Bytes are reversed only when the host byte order differs from the requested one; e.g.
		// bytes 01 00 read little-endian give 1, and read big-endian give 256.
		if (BitConverter.IsLittleEndian ^ isLittleEndian)
		{
			Array.Reverse(tmpConvertData, 0, typeSize);
		}
		return BitConverter.ToInt16(tmpConvertData, 0);
	}
	/// <summary>
	/// 符号なし２バイトの取得
	/// </summary>
	public static ushort readUnsignedShort(byte[] data, int index, bool isLittleEndian = true)
	{
		int typeSize = sizeof(ushort);
		if (data == null || index + typeSize > data.Length)
		{
			return 0;
		}
		Array.Copy(data, index, tmpConvertData, 0, typeSize);
		if (BitConverter.IsLittleEndian ^ isLittleEndian)
		{
			Array.Reverse(tmpConvertData, 0, typeSize);
		}
		return BitConverter.ToUInt16(tmpConvertData, 0);
	}
	/// <summary>
	/// 4バイトの取得
	/// </summary>
	public static int readInt(byte[] data, int index, bool isLittleEndian = true)
	{
		int typeSize = sizeof(int);
		// Same pattern with four bytes: for index 10, data must hold at least 14 bytes or 0 comes
		// back.
		if (data == null || index + typeSize > data.Length)
		{
			return 0;
		}
		Array.Copy(data, index, tmpConvertData, 0, typeSize);
		if (BitConverter.IsLittleEndian ^ isLittleEndian)
		{
			Array.Reverse(tmpConvertData, 0, typeSize);
		}
		return BitConverter.ToInt32(tmpConvertData, 0);
	}
	/// <summary>
	/// 符号なし4バイトの取得
	/// </summary>
	public static uint readUnsignedInt(byte[] data, int index, bool isLittleEndian = true)
	{
		int typeSize = sizeof(uint);
		if (data == null || index + typeSize > data.Length)
		{
			return 0;
		}
		Array.Copy(data, index, tmpConvertData, 0, typeSize);
		if (BitConverter.IsLittleEndian ^ isLittleEndian)
		{
			Array.Reverse(tmpConvertData, 0, typeSize);
		}
		return BitConverter.ToUInt32(tmpConvertData, 0);
	}
	/// <summary>
	/// 8バイトの取得
	/// </summary>
	public static long readLong(byte[] data, int index, bool isLittleEndian = true)
	{
		int typeSize = sizeof(long);
		if (data == null || index + typeSize > data.Length)
		{
			return 0;
		}
		Array.Copy(data, index, tmpConvertData, 0, typeSize);
		if (BitConverter.IsLittleEndian ^ isLittleEndian)
		{
			Array.Reverse(tmpConvertData, 0, typeSize);
		}
		return BitConverter.ToInt64(tmpConvertData, 0);
	}
	/// <summary>
	/// 符号なし8バイトの取得
	/// </summary>
	public static ulong readUnsignedLong(byte[] data, int index, bool isLittleEndian = true)
	{
		int typeSize = sizeof(ulong);
		if (data == null || index + typeSize > data.Length)
		{
			return 0;
		}
		Array.Copy(data, index, tmpConvertData, 0, typeSize);
		if (BitConverter.IsLittleEndian ^ isLittleEndian)
		{
			Array.Reverse(tmpConvertData, 0, typeSize);
		}
		return BitConverter.ToUInt64(tmpConvertData, 0);
	}
	/// <summary>
	/// Float4バイトの取得
	/// </summary>
	public static float readSingle(byte[] data, int index, bool isLittleEndian = true)
	{
		int typeSize = sizeof(float);
		if (data == null || index + typeSize > data.Length)
		{
			return 0;
		}
		Array.Copy(data, index, tmpConvertData, 0, typeSize);
		// The float's four bytes are reordered the same way before decoding, so big-endian bytes
		// 3F 80 00 00 read with isLittleEndian false give 1.0.
		if (BitConverter.IsLittleEndian ^ isLittleEndian)
		{
			Array.Reverse(tmpConvertData, 0, typeSize);
		}
		return BitConverter.ToSingle(tmpConvertData, 0);
	}

    /// <summary>
    /// 圧縮テクスチャバイナリの読み込み（拡張子"_etc"で統一する）
    /// </summary>
    public static byte[] readCompressTextureData(string name)
    {
        // e.g. "tex/bg" reads "tex/bg_etc", tried as "tex/bg_etc.bytes" in the data path and then
        // as the Resources asset "tex/bg_etc".
        return readBinary(name + COMPRESS_NAME);
    }

    /// <summary>
    /// 圧縮テクスチャ/レギュラーテクスチャ（"_etc"拡張子付きのみ）を読み込み
    /// </summary>
    /// <param name="name">Texture名前(拡張子なし)</param>
    public static Texture2D loadCompressTexture(string name)
    {
        return loadCompressTexture(readCompressTextureData(name));
    }

    /// <summary>
    /// 圧縮テクスチャ/レギュラーテクスチャ（"_etc"拡張子付きのみ）を読み込み
    /// </summary>
    /// <param name="data">Byteデータ</param>
    public static Texture2D loadCompressTexture(byte[] data)
    {
        // The header is taken as 52 bytes, so data not longer than that is rejected.
        if (data == null || data.Length <= 52)
        {
            return null;
        }

        // The format code is a 64-bit value at offset 8, read in host byte order; codes outside
        // the listed cases are logged and return null.
        ulong glInternalFormat = BitConverter.ToUInt64(data, 8);
        TextureFormat format;
        switch (glInternalFormat)
        {
            case 0x00:      // PVRTC 2bpp RGB
                format = TextureFormat.PVRTC_RGB2;
                break;
            case 0x01:      // PVRTC 2bpp RGBA
                format = TextureFormat.PVRTC_RGBA2;
                break;
            case 0x02:      // PVRTC 4bpp RGB
                format = TextureFormat.PVRTC_RGB4;
                break;
            case 0x03:      // PVRTC 4bpp RGBA
                format = TextureFormat.PVRTC_RGBA4;
                break;
            case 0x06:      // ETC1
                format = TextureFormat.ETC_RGB4;
                break;
            case 0x07:      // DXT1
                format = TextureFormat.DXT1;
                break;
            case 0x0b:      // DXT5
                format = TextureFormat.DXT5;
                break;
            default:
                Log.i("loacCompressTexture Error: No Support Format!!(" + glInternalFormat + ")");
                return null;
        }

        // Width comes from offset 28, height from 24, the mipmap count from 44 and the length of
        // extra header data from 48, all read little-endian.
        uint width = readUnsignedInt(data, 28);
        uint height = readUnsignedInt(data, 24);
        uint miniMapNum = readUnsignedInt(data, 44);
        uint headerOffset = readUnsignedInt(data, 48);

        // Pixel data starts after the 52-byte header plus that extra length; e.g. an extra length
        // of 0 in a 1076-byte array leaves 1024 bytes.
        int imageStart = 52 + (int)headerOffset;
        int byteNum = data.Length - imageStart;
        byte[] imageData = new byte[byteNum];
        Buffer.BlockCopy(data, imageStart, imageData, 0, byteNum);

        // Mipmaps are enabled only when the count is above 1, and the copied bytes are handed to
        // the texture as its raw data.
        Texture2D tex = new Texture2D((int)width, (int)height, format, (miniMapNum > 1));
        tex.LoadRawTextureData(imageData);
        tex.Apply();
        imageData = null;
                    
        return tex;
    }

    /// <summary>
    /// PNG Texture2Dから画像を生成する
    /// PNGヘッダでファイルの期待値チェックを行う
    /// </summary>
    public static Texture2D loadPngTexture(byte[] data)
    {
        // Input shorter than 45 bytes, or whose first eight bytes differ from the PNG signature,
        // is rejected before any texture is created.
        if (data == null) return null;
        //最低ファイルサイズ [PNG解説サイトより]
        if(data.Length < 45)    return null;

        //PNGファイルか確認（FileStreamだと拡張子を書き換えられるだけで生成されるのでチェック）[PNG解説サイトより]
        if( data[ 0] != 137 ||
            data[ 1] != 80 || data[ 2] != 78 || data[ 3] != 71 || data[ 4] != 13 || data[5] != 10 || data[6] != 26 || data[7] != 10)
        {
            return null;
        }

        // Width and height are read big-endian from offsets 16 and 20, where the PNG IHDR chunk
        // stores them.
        uint width = readUnsignedInt(data, 16, false/*BigEndian*/);
        uint height = readUnsignedInt(data, 20, false/*BigEndian*/);

        Texture2D tex = new Texture2D((int)width, (int)height, TextureFormat.ARGB32, false);
        // LoadImage decodes the PNG and resizes the texture to the image, so the size given above
        // is only a starting value.
        tex.LoadImage(data);
        tex.Apply();
                  
        return tex;
    }

    /// <summary>
    /// PNG Spriteのロード
    /// PNGヘッダでファイルの期待値チェックを行う
    /// </summary>
    public static Sprite loadPngSprite( byte[] data )
	{
		Texture2D tex2D = loadPngTexture( data );
		if( tex2D == null ){ return null; }

        float texWidth = tex2D.width;
		float texHeight = tex2D.height;
		// A texture with zero width or height gives no sprite.
		if( texWidth <= 0 || texHeight <= 0 ){ 
            //PNGではなくPSDパターン
            tex2D = null;
			return null;
		}
        // The sprite covers the whole texture with its pivot at the bottom-left corner, 100 pixels
        // per unit, an extrusion of 1 and a full-rectangle mesh.
        return Sprite.Create(tex2D, new Rect(0f, 0f, texWidth, texHeight), new Vector2(0f, 0f), 100, 1, SpriteMeshType.FullRect);
	}

	/// <summary>
	/// Texture2D情報をロード(Filename.txtデータとして読み込む)
	/// </summary>
	public static Texture2D loadPngTexture( string fileName, string ext= null, bool fCrypt = false )
	{
		byte[] data = null;
		// The encrypted path decrypts the file at the persistent data path and defaults the
		// extension to ".bytes"; the plain path uses readBinary, which also tries Resources when
		// ext is null.
		if(fCrypt)
		{
			if(ext == null){ext = BINARY_EXT;}
			data = Cryptos.Crypto.DecryptBinary(convertDataPath(fileName+ext), "DECRYPT_KEY_PLACEHOLDER");
		}
		else
		{
			data = readBinary( fileName, ext );
		}
		if( data == null )
		{
			return null;
		}
		return loadPngTexture( data );
	}

	/// <summary>
	/// Sprite情報のロード(Rawから画像生成)
	/// </summary>
	public static Sprite loadPngSprite(string fileName, string ext= null, bool fCrypt = false)
	{
		byte[] data = null;
		// Uses the same source choice as the texture overload, then passes the bytes through
		// loadPngSprite's checks.
		if(fCrypt)
		{
			if(ext == null){ext = BINARY_EXT;}
			data = Cryptos.Crypto.DecryptBinary(convertDataPath(fileName+ext), "DECRYPT_KEY_PLACEHOLDER");
		}
		else
		{
			data = readBinary( fileName, ext );
		}
		if( data == null )
		{
			return null;
		}
		return loadPngSprite( data );
	}
}
