/*
 * Generic singleton base for save managers that keep binary data across scenes. Subclasses fill
 * WriteBuffer and ReadBuffer. Write runs WriteBuffer into the file, stores an MD5 of those plain
 * bytes in a side file named FileName+"2", and then writes the encrypted bytes over the file. Read
 * decrypts, compares the MD5 with the side file, and briefly puts the plain bytes back in the file
 * so ReadBuffer can read them. It then restores the encrypted bytes.
 */
using UnityEngine;
using System.IO;
using Cryptos;
using System;
using System.Security.Cryptography;

//=========================================================================
// セーブマネージャベースクラス
//=========================================================================
public class SaveManagerBase<T> : SingletonMonoBehaviour<T> where T:SingletonMonoBehaviour<T>
{
	private const string SAVE_CRYPTO_PASS = "SAVE_DATA_PASSWORD";

	/// <summary>
	/// Contract for parts of the save data that write and read themselves in a fixed order; Read
	/// must mirror Write.
	/// </summary>
	public abstract class SaveCompornent
	{
		public abstract void Write(ref BinaryWriter bw);
		public abstract void Read(ref BinaryReader br);
	}

	public SaveManagerBase()
	{
		
	}
	//=====================================================================
	// 初期化処理
	//=====================================================================
	protected virtual void init()
	{
		
	}

	protected virtual void WriteBuffer(ref BinaryWriter bw)
	{
		
	}

	protected virtual void ReadBuffer(ref BinaryReader br)
	{
		
	}
	
	//=====================================================================
	// Unityイベント関数
	//=====================================================================
	
	// イベント関数
	protected virtual void Awake()
	{
		//Instaneがnullなら自分を格納する
		if (SingletonMonoBehaviour<T>.Instance == null) {
			// The first instance to wake registers itself, and any later duplicate removes only
			// its component, not its GameObject.
			SingletonMonoBehaviour<T>.instance = this.gameObject.GetComponent<T>();
		}
		
		//Instanceと自分が違うといらないので消す
		if (SingletonMonoBehaviour<T>.Instance != this) {
			UnityEngine.Object.Destroy(this);
			return;
		}
		
		init();
		
		//シーンをまたいで消えないようにする
		DontDestroyOnLoad(this.gameObject);		
	}


	//構造化したデータマネージャーのアタッチ
	public static void Attach<AT>(string name) {
		// Creating a GameObject with component AT triggers AT's Awake, which registers the
		// instance; nothing happens if one already exists.
		if (instance != null) return;
		GameObject obj = new GameObject(name, typeof(AT));
	}
	
	//=======================================================================
	// セーブロード
	//=======================================================================
	private void	SaveChecksum(string path,byte[] bytes)
	{
		FileStream fsw = new FileStream(path, FileMode.Create);
		BinaryWriter bw = new BinaryWriter(fsw);
		
		// Stores the hash as a length-prefixed lowercase hex string with no dashes, the same form
		// Read builds and compares.
		bw.Write(BitConverter.ToString(MD5.Create().ComputeHash(bytes)).ToLower().Replace("-", String.Empty));
		
		bw.Close();
		fsw.Close();
	}
		
	public void	Write(string FileName)
	{
		// The free-space check only applies when the file did not exist before, and it then
		// returns without the checksum or encryption steps.
		bool isnew = !File.Exists(FileName);
		
		FileStream fs = new FileStream(FileName,FileMode.Create);
		BinaryWriter bw = new BinaryWriter(fs);
		
		WriteBuffer(ref bw);
		fs.Seek(0,SeekOrigin.Begin);
		
		if(isnew && !MemoryChecker.isExistFreeSpace(Application.persistentDataPath, fs.Length))
		{
			bw.Close();
			fs.Close();
			return;
		}
		
		//MD5ハッシュ計算 書き出したのを読み直す
		byte[] buf = new byte[fs.Length];
		fs.Read(buf,0,buf.Length);
		fs.Seek(0,SeekOrigin.Begin);
		SaveChecksum(FileName+"2",buf);
		
		//暗号
		buf = Crypto.EncryptBinary(buf, SAVE_CRYPTO_PASS);
		fs.Seek(0,SeekOrigin.Begin);
		
		//保存
		bw.Write(buf);
		
		
		bw.Close();
		fs.Close();
		
	}


	public bool Read(string FileName)
	{
		if(!File.Exists(FileName))
		{
			return false;
		}
		
		byte[] bytes = null;
		
		try
		{
			// Any decryption failure, such as a damaged file, makes Read return false before
			// ReadBuffer runs.
			bytes = Crypto.DecryptBinary(FileName, SAVE_CRYPTO_PASS);
		}
		catch (Exception)
		{
			Log.i("DecryptBinary error!!");
			return false;
		}
		
		
		try
		{
			string sumMD5;
			// Hashes the decrypted bytes; a missing side file or a hash mismatch returns false.
			sumMD5 = BitConverter.ToString(MD5.Create().ComputeHash(bytes)).ToLower().Replace("-", String.Empty);

			FileStream fs = new FileStream(FileName+"2",FileMode.Open);
			using (BinaryReader hbr = new BinaryReader(fs))
			{
				string md5 = hbr.ReadString();
				
				//チェックサム比較
				if(sumMD5.CompareTo(md5) != 0)
				{
					return false;
				
				}
				
			}
		}
		catch(Exception)
		{
			Debug.LogError("checksumfile read error!!");
			return false;
		}




		// One stream serves both the reader and the writer, so every step seeks back to the start
		// first.
		FileStream fs2 = new FileStream(FileName,FileMode.Open);
		BinaryReader br = new BinaryReader(fs2);
		BinaryWriter bw = new BinaryWriter(fs2);
		byte[] buf = null;
		bool overwritten = false;
		
		try
		{
			//暗号化されたままの中身を退避
			buf = new byte[fs2.Length];
			fs2.Read(buf,0,buf.Length);
			fs2.Seek(0,SeekOrigin.Begin);
			
			//復号したデータを一時的に書き込む
			overwritten = true;
			// The plain bytes are written over the file because ReadBuffer reads through a
			// BinaryReader on this stream, not from the byte array.
			bw.Write(bytes);
			fs2.Seek(0,SeekOrigin.Begin);
			
			ReadBuffer(ref br);
			fs2.Seek(0, SeekOrigin.Begin);
			
			//暗号化されたデータに戻す
			bw.Write(buf);
		}
		catch(System.Exception)
		{
			Log.i(FileName + "read error!!");
			// The encrypted bytes are written back only if the file was already overwritten, so a
			// failure leaves the encrypted content on disk.
			if(overwritten)
			{
				fs2.Seek(0, SeekOrigin.Begin);
				bw.Write(buf);
			}
			bw.Close();
			br.Close();
			fs2.Close();
			return false;
		}
		
		bw.Close();
		br.Close();
		fs2.Close();
		
		return true;
	}





}
