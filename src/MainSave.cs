/*
 * Holds one fixed-layout DataTbl and writes or reads it as a binary file through SaveObject. The
 * constructor fills aa with 0 to 3, bb with 0, 2, 4, 6 and sets str; WriteDataFile stamps the
 * header through MakeHeader before saving, and ReadDataFile replaces data with what the file
 * yields.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using SaveClasses;

public class MainSave {
	//---------------------------------
	//エディタ部分

	[System.Serializable]
	[StructLayout( LayoutKind.Sequential, Pack = 4 )]
	public struct DataTbl
	{
		/// <summary>
		/// Left null by the constructor and filled by MakeHeader in WriteDataFile.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 16)] public byte[] header;

		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 4)] public ushort[] aa;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 4)] public ushort[] bb;
		[MarshalAs(UnmanagedType.ByValTStr ,  SizeConst = 40)] public string str;		//なんかダメ
	};
	public DataTbl data;

	public MainSave() {

		//できれば宣言直後で初期化しといて下さい
		data = new DataTbl();

		//確約：配列は宣言直後も初期化して下さい
		data.aa = new ushort[4];
		data.bb = new ushort[4];

		for(int i = 0 ; i < 4 ; i++)
		{
			data.aa[i] = (ushort)i;
			data.bb[i] = (ushort)(i * 2);
		}

		//どういうわけか文字列は配列に出来ません
		data.str = "あいうえおかきくけこ";
	}
	public void WriteDataFile()
	{
		//ヘッダの作成
		SaveObject.MakeHeader( ref data.header );

		//書き込み
		SaveObject.SaveToBinaryFile(data);
	}

	public void ReadDataFile()
	{
		data = (DataTbl)SaveObject.ReadToBinaryFile( typeof(DataTbl));
	}
	
}
