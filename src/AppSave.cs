/*
 * Reads and writes one binary save file under the persistent data path. The file holds a 16-byte
 * version header followed by the app data block. WriteBuffer and ReadBuffer handle the header
 * first and the data second, and each block reads its fields in exactly the order it writes them.
 * The data block covers card favourites, tips flags, volumes, review flags, purchase records and
 * banner records. While it reads, the data block checks the header version through the AppSave
 * singleton and remaps tips flags saved by versions older than 1.0.2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// ゲームのセーブデータ
public class AppSave : SaveManagerBase<AppSave>
{

	/// <summary>
	/// Appended straight onto Application.persistentDataPath by Read and Write, so it has to keep
	/// its leading slash.
	/// </summary>
	public const string SAVE_FILE_NAME = "/AppSaveData.bin";
	/// <summary>
	/// These three bytes are stamped into header bytes 4-6 on every save and are compared against
	/// the stored values when tips flags are read.
	/// </summary>
	public static readonly byte 	MAJOR_VER = 1;
	public static readonly byte 	MINOR_VER = 0;
	public static readonly byte		REV_VER = 2;
	
	/// <summary>
	/// ヘッダーデータ
	/// </summary>
	public SaveHeader header = new SaveHeader();
	/// <summary>
	/// The layout is 16 bytes: 's','a','v' in bytes 0-2, version in bytes 4-6, and every other byte
	/// zero.
	/// </summary>
	public class SaveHeader : SaveManagerBase<AppSave>.SaveCompornent
	{
		/// <summary>
		/// This is both the number of bytes written and the count passed to ReadBytes, so changing
		/// it shifts every field that follows it in the file.
		/// </summary>
		private const int _BUFFER_SIZE = 16;
		
		public byte[] data = new byte[_BUFFER_SIZE];

		public SaveHeader()
		{
			for(int i = 0; i < data.Length; ++i)
				data[i] = 0;

			data[0] = (byte)'s';
			data[1] = (byte)'a';
			data[2] = (byte)'v';
			
			data[4] = MAJOR_VER;
			data[5] = MINOR_VER;
			data[6] = REV_VER;
		}
		
		public override void Write(ref System.IO.BinaryWriter bw)
		{
			// The current version is written again before each save, so a file loaded from an
			// older version is saved as the current version.
			data[4] = MAJOR_VER;
			data[5] = MINOR_VER;
			data[6] = REV_VER;
			
			bw.Write(data);
		}
		
		public override void Read(ref System.IO.BinaryReader br)
		{
			// This replaces the whole array with the file's bytes, so CompareVersion afterwards
			// sees the stored version and not the constructor's.
			data = br.ReadBytes(_BUFFER_SIZE);
		}
		
		// minorとrevisionを利用.
		int ConvertVersion(byte major, byte minor, byte revision)
		{
			// Puts major in bits 16-23, minor in 8-15 and revision in 0-7, so the integer order
			// matches major-then-minor-then-revision order. Example: 1,0,2 gives 0x010002 = 65538.
			return (major << 16 & 0xFF0000) | (minor << 8 & 0x00FF00) | (revision & 0x0000FF);
		}
		
		public int CompareVersion(byte major, byte minor, byte revision)
		{
			// The result is positive when the given version is newer than the stored one, zero
			// when they are equal and negative when it is older. Example: stored 1.0.1 (65537)
			// against 1.0.2 (65538) gives 1.
			int old = ConvertVersion(data[4], data[5], data[6]);
			int cur = ConvertVersion(major, minor, revision);
			
			return cur - old;
		}
	}
	
	/// <summary>
	/// アプリケーションで使用するデータ
	/// </summary>
	public AppSaveData appsave = new AppSaveData();
	public class AppSaveData : SaveManagerBase<AppSave>.SaveCompornent
	{
		/// <summary>
		/// Tips flags (8 uints) and review flags (16 longs) are saved as fixed counts with no
		/// length prefix, so changing either constant makes existing files misread.
		/// </summary>
		private const int TIPS_VIEW_MAX = 8;
		private const int REVIEW_MAX = 16;

		/// <summary>
		/// ショップのカード絞込み (FilterControllerはAppSaveを使ってないので必要ありかも)
		/// </summary>
		public List<string> CardFavorite = new List<string>();
		/// <summary>
		/// Only Read sets this, from the count stored in the file; Write writes CardFavorite.Count
		/// instead.
		/// </summary>
		public int CardFavoriteMax = 0;

		/// <summary>
		/// ゲーム内のTips確認フラグ
		/// </summary>
		public uint[] TipsViewFlg = new uint[TIPS_VIEW_MAX];

		/// <summary>
		/// Option
		/// </summary>
		public OptionData Option = new OptionData();
		public class OptionData
		{
			public float BgmVolume;
			public float SeVolume;
			
			public OptionData()
			{
				BgmVolume = 1.0f;
				SeVolume = 1.0f;
			}
		}
		
		/// <summary>
		/// Reviewを促すイベントのフラグ
		/// </summary>
		public long[] ReviewFlag = new long[REVIEW_MAX];



		/// <summary>
		/// アプリバージョン確認済みフラグ
		/// </summary>
		public string CheckedAppVersion = string.Empty;

		///================================================================================================
		/// <summary>
		/// ストア課金情報
		/// </summary>

		public int ApplePurchaseMax = 0;

		/// <summary>
		/// Read sets this to the number of purchase records in the file, while Write uses
		/// orderIdDictionary.Count.
		/// </summary>
		public int GooglePurchaseMax = 0;

		/// <summary>
		/// トランザクション
		/// </summary>
		public Dictionary<string,string> transactionIdentifierDictionary = new Dictionary<string,string>();
		/// <summary>
		/// プロダクト
		/// </summary>
		public Dictionary<string,string> productIdentifierDictionary = new Dictionary<string,string>();
		/// <summary>
		/// レシート
		/// </summary>
		public Dictionary<string,string> base64EncodedTransactionReceiptDictionary = new Dictionary<string,string>();
		/// <summary>
		/// 数量
		/// </summary>
		public Dictionary<string,int> quantityDictionary = new Dictionary<string,int>();
		/// <summary>
		/// ダウンロード回数
		/// </summary>
		public Dictionary<string,int> downloadsDictionary = new Dictionary<string,int>();


		/// <summary>
		/// 注文ID
		/// </summary>
		public Dictionary<string,string> orderIdDictionary = new Dictionary<string,string>();
		/// <summary>
		/// 注文情報
		/// </summary>
		public Dictionary<string,string> originalJsonDictionary = new Dictionary<string,string>();
		/// <summary>
		/// 署名
		/// </summary>
		public Dictionary<string,string> signatureDictionary = new Dictionary<string,string>();
		/// <summary>
		/// 商品を一位に識別するID
		/// </summary>
		public Dictionary<string,string> productIdDictionary = new Dictionary<string,string>();
		/// <summary>
		/// 購入価格
		/// </summary>
		public Dictionary<string,uint> amountDictionary = new Dictionary<string,uint>();
		/// <summary>
		/// 購入価格(micro value)
		/// </summary>
		public Dictionary<string,uint> priceDictionary = new Dictionary<string,uint>();
		///================================================================================================



		///================================================================================================
		/// <summary>
		/// banner購入
		/// </summary>


		public int bannerMax = 0;
		/// <summary>
		/// Saved as a count followed by key/value pairs, with a uint key and a long value.
		/// </summary>
		public Dictionary<uint,long> bannerDictionary = new Dictionary<uint,long>();


		///================================================================================================


		public override void Write(ref System.IO.BinaryWriter bw)
		{
			// ----------------------------------------------------------
			// カード絞込み情報
			bw.Write(CardFavorite.Count);
			// BinaryWriter writes each string with a length prefix, which lets ReadString on the
			// Read side recover it.
			for(int i = 0; i < CardFavorite.Count; i++)
			{
				bw.Write((string)CardFavorite[i]);
			}
			
			// ----------------------------------------------------------
			for(int i = 0; i < TipsViewFlg.Length; i++)
			{
				// All eight entries are written with no count, matching the fixed-length loop in
				// Read.
				bw.Write((uint)TipsViewFlg[i]);
			}

			// ----------------------------------------------------------
			bw.Write(Option.BgmVolume);
			bw.Write(Option.SeVolume);

			// ----------------------------------------------------------
			for(int i = 0; i < ReviewFlag.Length; i++)
			{
				// Takes 16 × 8 bytes in the file.
				bw.Write(ReviewFlag[i]);
			}

			// ----------------------------------------------------------
			// 課金情報

			bw.Write(orderIdDictionary.Count);
			// Each record is driven by the order id key, and the five other dictionaries are
			// indexed with that same key, so every order id needs an entry in all of them or the
			// indexer throws KeyNotFoundException.
			foreach (string key in orderIdDictionary.Keys)
			{
				bw.Write((string)key);
				bw.Write((string)originalJsonDictionary[key]);
				bw.Write((string)signatureDictionary[key]);
				bw.Write((string)productIdDictionary[key]);
				bw.Write((uint)amountDictionary[key]);
				bw.Write((uint)priceDictionary[key]);
			}
			// ----------------------------------------------------------
			// Banner

			bw.Write(bannerDictionary.Count);
			// Each banner record is a key followed by its value, after the count written just
			// above.
			foreach (uint key in bannerDictionary.Keys)
			{
				bw.Write((uint)key);
				bw.Write((long)bannerDictionary[key]);
			}
		}
		
		
		public override void Read(ref System.IO.BinaryReader br)
		{
			// ----------------------------------------------------------
			// カード絞込み情報
			CardFavoriteMax = br.ReadInt32();
			for(int i = 0; i < CardFavoriteMax; i++)
			{
				if(i < CardFavorite.Count)
					CardFavorite[i] = br.ReadString();
				else
					CardFavorite.Add(br.ReadString());
			}
			
			// ----------------------------------------------------------
			for(int i = 0; i < TIPS_VIEW_MAX; i++)
			{
				// Exactly TIPS_VIEW_MAX values are read whatever was written, matching Write's
				// fixed loop.
				TipsViewFlg[i] = br.ReadUInt32();
			}
			// This has to run after the flags are read, and it depends on the header having
			// already been read so the stored version is available.
			ConvertTipsViewFlg();

			// ----------------------------------------------------------
			Option.BgmVolume = br.ReadSingle();
			Option.SeVolume = br.ReadSingle();
			
			// ----------------------------------------------------------
			for(int i = 0; i < REVIEW_MAX; i++)
			{
				ReviewFlag[i] = br.ReadInt64();
			}

			// ----------------------------------------------------------
			// 課金情報

			GooglePurchaseMax = br.ReadInt32();
			for(int i = 0; i < GooglePurchaseMax; i++)
			{
				var tempKey = br.ReadString();
				// Write stores only the key for the order id, so the key is also used as its
				// value.
				orderIdDictionary[tempKey] = tempKey;
				
				var tempString = br.ReadString();
				originalJsonDictionary[tempKey] = tempString;
				
				tempString = br.ReadString();
				signatureDictionary[tempKey] = tempString;
				
				tempString = br.ReadString();
				productIdDictionary[tempKey] = tempString;
				
				var tempUint = br.ReadUInt32();
				amountDictionary[tempKey] = tempUint;
				
				tempUint = br.ReadUInt32();
				priceDictionary[tempKey] = tempUint;
			}
			// ----------------------------------------------------------
			// Banner

			bannerMax = br.ReadInt32();
			// A repeated key overwrites the earlier value, and dictionary entries that are not in
			// the file are left as they are.
			for(int i = 0; i < bannerMax; i++)
			{
				uint tempKey = br.ReadUInt32();
				bannerDictionary[tempKey] = br.ReadInt64();
			}
		}
		
		/// <summary>
		/// When the stored version is older than 1.0.2, flags from the old packed layout are moved:
		/// positions 0-7 go to 0-7, 8-18 go to 32-42 and 19-28 go to 64-73, and every other
		/// position is cleared. Files at 1.0.2 or newer are left untouched. Example: old position 8
		/// set becomes new position 32.
		/// </summary>
		private void ConvertTipsViewFlg()
		{
			uint[] ret = new uint[TIPS_VIEW_MAX];
			for(int cnt=0;cnt<TIPS_VIEW_MAX;cnt++)ret[cnt] = 0;
			
			// The stored version is reached through the singleton Instance's header, so the header
			// must already be read at this point.
			if(SingletonMonoBehaviour<AppSave>.Instance.header.CompareVersion(1, 0, 2) > 0)
			{
				int startBitPosSrc = 0;
				int startBitPosDst = 0;
				for(int i = 0; i < 8; ++i)
				{
					if (BitFlag.Get(TipsViewFlg, startBitPosSrc + i)) 
						BitFlag.Set(ref ret, startBitPosDst + i);
				}
				
				startBitPosSrc = 8;
				startBitPosDst = 32;
				for(int i = 0; i < 11; ++i)
				{
					if (BitFlag.Get(TipsViewFlg, startBitPosSrc + i)) 
						BitFlag.Set(ref ret, startBitPosDst + i);
				}
				
				startBitPosSrc = 19;
				startBitPosDst = 64;
				for(int i = 0; i < 10; ++i)
				{
					if (BitFlag.Get(TipsViewFlg, startBitPosSrc + i)) 
						BitFlag.Set(ref ret, startBitPosDst + i);
				}
				
				//Apply
				for(int i = 0; i < TIPS_VIEW_MAX; ++i)
				{
					// The result is copied into the existing array element by element, not by
					// replacing the reference.
					TipsViewFlg[i] = ret[i];
				}
			}
		}
	}


	
	protected override void init()
	{
		
	}
	
	/// <summary>
	/// The header goes first, and ReadBuffer must consume the blocks in this same order.
	/// </summary>
	protected override void WriteBuffer(ref System.IO.BinaryWriter bw)
	{
		header.Write(ref bw);
		appsave.Write(ref bw);
	}
	
	protected override void ReadBuffer(ref System.IO.BinaryReader br)
	{
		header.Read(ref br);
		// The data block is read after the header because ConvertTipsViewFlg checks the header's
		// stored version.
		appsave.Read(ref br);
	}
	
	public void Write()
	{
		Write(Application.persistentDataPath + SAVE_FILE_NAME);
	}
	
	public void Read()
	{
		Read(Application.persistentDataPath + SAVE_FILE_NAME);
	}
}
