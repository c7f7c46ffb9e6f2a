/*
 * Saves a marshalable struct to a binary file and loads it back. On save, the struct's raw bytes
 * are hashed with MD5 into a side file named after the data path with "2" appended. The same bytes
 * are then encrypted and written to the data path. On load, the data is decrypted, hashed again
 * and checked against the side file before the bytes are mapped onto the requested type, so both
 * files must come from the same save.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.InteropServices;


namespace SaveClasses{
	public class SaveObject {
		public const int HEADER_LENGTH = 16;

		/// <summary>
		/// Creates an empty file when none exists, because SaveChecksum opens its file with
		/// FileMode.Open, which throws on a missing file.
		/// </summary>
		private static void FileExistChk(string path)
		{
			if (!File.Exists(path))
			{
				using ( var streamWriter = File.Create(path) )
				{
				}
			}
		}

		/// <summary>
		/// Copies obj's unmanaged layout into a new array of Marshal.SizeOf bytes; pinning keeps
		/// the array from moving while StructureToPtr writes through its address.
		/// </summary>
		static byte [] Struct2Output(object obj)
		{
			int rawsize = Marshal.SizeOf(obj);
			byte [] rawdata = new byte[rawsize];
			
			System.Runtime.InteropServices.GCHandle handle =
				GCHandle.Alloc(rawdata, GCHandleType.Pinned);
			Marshal.StructureToPtr(obj, handle.AddrOfPinnedObject(), false);
			handle.Free();
			return rawdata;
		}
		
		/// <summary>
		/// Writes the hash as a length-prefixed string of 32 lowercase hex digits with
		/// BitConverter's dashes removed (for example "0A-1B" becomes "0a1b"), which
		/// ReadToBinaryFile reads back with ReadString.
		/// </summary>
		static void SaveChecksum(string path, byte[] bytes) {
			FileStream fs = new FileStream(path, FileMode.Open);
			BinaryWriter bfs = new BinaryWriter(fs);

			MD5 csp = MD5.Create();
            byte[] checksum = csp.ComputeHash(bytes);
            bfs.Write(BitConverter.ToString(checksum).ToLower().Replace("-", string.Empty));
			bfs.Close();
			fs.Close();
		}
		
		static void SaveBinary(string path, byte[] bytes) {
			FileStream fs = new FileStream(path, FileMode.Create);
			BinaryWriter bfs = new BinaryWriter(fs);
			bfs.Write(bytes);
			bfs.Close();
			fs.Close();
		}
		
		/// <summary>
		/// Replaces header with a new 16-byte array whose first four bytes are ASCII letters and
		/// whose remaining bytes are zero.
		/// </summary>
		public static void MakeHeader(ref byte [] header) {
			header = new byte[HEADER_LENGTH];
			header[0] = (byte)'T';
			header[1] = (byte)'S';
			header[2] = (byte)'A';
			header[3] = (byte)'V';
		}
		
		public static void SaveToBinaryFile(object obj, string path = null)
		{
			if (path == null)
			{
				// Default data file; its checksum is written beside it as "00.bin2".
				path = Application.persistentDataPath + "/"+"00"+".bin";
			}
			FileExistChk(path);
			// STRUCTデータを反映
			Byte[] rawdata = SaveObject.Struct2Output(obj);
	
			// チェックサムＭＤ５作成->チェックサムファイルにセーブ
			FileExistChk(path + "2");
			SaveObject.SaveChecksum(path + "2", rawdata);
			
			// rawdataを暗号化する
			rawdata = Cryptos.Crypto.EncryptBinary(rawdata, "aaa");
			SaveObject.SaveBinary(path, rawdata);

			return;
		}

		public static object ReadToBinaryFile(System.Type type, string path = null)
		{
			if (path == null)
			{
				path = Application.persistentDataPath + "/" + "00" + ".bin";
			}

			// Decryption runs outside the try, so its exceptions reach the caller instead of
			// producing null.
			Byte[] rawdata = Cryptos.Crypto.DecryptBinary(path, "aaa");

			try
			{
				// ロードしたmd5を作成
				MD5 csp = MD5.Create();
				byte[] checksum = csp.ComputeHash(rawdata);
				string oki = BitConverter.ToString(checksum).ToLower().Replace("-", string.Empty);
				// そして、ロードしたmd5とチェックサムファイルのmd5と比較
				// あってたら続行
				// 間違っていたら、終了(nullを返す)
				using(FileStream fs = new FileStream(path + "2", FileMode.Open))
				using(BinaryReader bfs = new BinaryReader(fs))
				{
					string check = bfs.ReadString();
					// The hash is taken over the decrypted bytes, so it matches the hash of the
					// plain struct bytes written at save time.
					if (oki.CompareTo(check) != 0)
					{
						return null;
					}
				}
			}
			catch (Exception)
			{
				Debug.Log("checksumfile read error!!");
				// 間違っていたら、終了(nullを返す)
				return null;
			}
			
			System.Runtime.InteropServices.GCHandle handle =
				GCHandle.Alloc(rawdata, GCHandleType.Pinned);
			// type must be the struct type that was saved, since the bytes are read back as that
			// layout.
			object obj = Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
			handle.Free();
			return obj;
		}
	}
}
