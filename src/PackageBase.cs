/*
 * Wraps a FileRead over the binary file named by a subclass's FileName and hands out buffers by
 * index until Close.
 */
using System;
using UnityEngine;

public class PackageBase {

	private FileRead fileRead;
	
	public PackageBase () {
		// FileName is read inside the base constructor, so a subclass override runs before that
		// subclass's constructor body.
		this.fileRead = new FileRead(FileName);
	}

    ~PackageBase()
    {
    }
	
	//継承先でバイナリファイルの名前をセットする。
    protected virtual string FileName { get; set; }

	//指定されたインデックスの内容をバッファーで返す
	public byte[] GetBuff2Index(int Index) {
		return fileRead.GetBuff(Index);
	}
	
	// 閉じる
	public void Close(){
        fileRead.Close();
	}
}
