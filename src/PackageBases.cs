/*
 * Reads individual resources out of packed binary archives. Each FileRead opens one archive, reads
 * a fixed header and then a table of offset and size pairs, and later seeks to one entry and reads
 * it on request. PackageBases owns one FileRead per path its subclass supplies, and turns a single
 * global index into a file number and an entry within that file using the subclass's per-file
 * Count. The subclasses supply only paths under Application.persistentDataPath and that count.
 * Close must be called to release the open streams.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class PackageBases
{ 
   
	 protected virtual string[] FileName{get;set;}
     protected virtual int Count{get;set;}
    List<FileRead> fileRead;
    /// <summary>
    /// Reads FileName from the subclass override while the base constructor runs, so every archive
    /// is opened at once and each listed file must already exist, or the FileStream constructor
    /// throws.
    /// </summary>
    public PackageBases()
    {
        fileRead = new List<FileRead>();
        for (int i = 0; i<FileName.Length; i++)
        {
            fileRead.Add(new FileRead(FileName[i]));
        }
    }

    /// <summary>
    /// Splits the global index by the per-file entry count: with BGM's Count of 3, index 7 gives
    /// file 7 / 3 = 2 and entry 7 % 3 = 1. With a Count of 99999 and one file, every index below
    /// 99999 maps to file 0 directly.
    /// </summary>
    public byte[] GetBuff2Index(int Index)
    {
        
        int FileReadIndex = Index / Count;
        int FileOfsset = Index % Count;
        return fileRead[FileReadIndex].GetBuff(FileOfsset);
    }

    public void Close()
    {
        for (int i = 0; i < fileRead.Count; i++)
        {
            fileRead[i].Close();
        }
    }
    ~PackageBases()
    {

    }
}


/// <summary>
/// FileRead fills these fields in this order from the first 20 bytes of each archive.
/// </summary>
public class Header
{
    public byte[] id = new byte[4];
    public int HeaderSize;
    public int MapSize;
    public int DataSize;
    public int FileMax;

}

/// <summary>
/// One table entry: Offset counts 0x800-byte blocks past the end of the header and map, and
/// FileSize is the entry length in bytes.
/// </summary>
public class PackageData
{
    public int Offset;
    public int FileSize;
    public PackageData(int offset, int size)
    {
        Offset = offset;
        FileSize = size;
    }
}

public class FileRead
{
    protected FileStream FileBuff;
    protected BinaryReader br;
    protected PackageData[] pack;
    protected Header header = new Header();

   /// <summary>
   /// The stream stays open after construction because GetBuff reads entries from it later. The
   /// reader shares the stream's position, so the table is read straight after the header.
   /// </summary>
   public FileRead(string FileName)
    {
        this.FileBuff = new FileStream(FileName, FileMode.Open, FileAccess.Read);
        this.br = new BinaryReader(this.FileBuff);
                //フアイルヘッダ
        this.header.id = br.ReadBytes(4);
        this.header.HeaderSize = br.ReadInt32();
        this.header.MapSize = br.ReadInt32();
        this.header.DataSize = br.ReadInt32();
        this.header.FileMax = br.ReadInt32();

        //フアイルパッケージ 
        this.pack = new PackageData[this.header.FileMax];
        for (int i = 0; i< this.pack.Length; i++)
        {
            // Each table entry is two Int32 values, offset first and size second.
            this.pack[i] = new PackageData(this.br.ReadInt32(), this.br.ReadInt32());
        }
    }

   ~FileRead()
    {
        
    }

   public byte[] GetBuff(int index)
    {
        if (index >= this.pack.Length)
        {
            return null;
        }
        long offset;

        // An entry's position is its block offset times 2048 plus the header and map sizes. For
        // example, Offset 3, HeaderSize 20 and MapSize 80 give 6144 + 100 = 6244.
        offset = this.pack[index].Offset * 0x800 + this.header.HeaderSize + this.header.MapSize;
        byte[] buff;
        // Each call allocates a fresh buffer of exactly FileSize bytes, so the caller owns the
        // returned array.
        buff = new byte[this.pack[index].FileSize];
        this.FileBuff.Seek(offset , SeekOrigin.Begin);
        this.FileBuff.Read(buff, 0, this.pack[index].FileSize);

        return buff;
    }

    public void Close()
    {
        if (this.FileBuff != null)
        {
            this.br.Close();
            this.FileBuff.Close();
            this.FileBuff.Dispose();
        }
    }
}

public class Bg : PackageBases
{
    protected override string[] FileName
    {
        // A single archive; the large Count keeps every index in file 0.
        get { return new string[] { Application.persistentDataPath + "/bin/Adv/bg00000.bin" }; }       
    }

    protected override int Count
    {
        get { return 99999; }
    }
}

public class BGM : PackageBases
{
    protected override string[] FileName
    {

        get
        {
            // Twelve archives of three entries each, so valid global indices run from 0 to 35.
            return new string[] { 
               
                Application.persistentDataPath + "/bin/Bgm/Bgm00000.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00001.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00002.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00003.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00004.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00005.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00006.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00007.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00008.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00009.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00010.bin"
                ,Application.persistentDataPath + "/bin/Bgm/Bgm00011.bin"      

            };
        }
    }

    protected override int Count
    {
        get { return 3; }
    }
}

public class Chara : PackageBases
{
    protected override string[] FileName
    {
        get
        {
            // Fourteen archives of 30 entries each, covering global indices 0 to 419.
            return new string[] { 
                    Application.persistentDataPath + "/bin/Card/Chara00000.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00001.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00002.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00003.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00004.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00005.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00006.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00007.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00008.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00009.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00010.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00011.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00012.bin"
                , Application.persistentDataPath + "/bin/Card/Chara00013.bin"
            };
        }
    }

    protected override int Count
    {
        get { return 30; }
    }
}

public class Circle : PackageBases
{
    protected override string[] FileName
    {
        get { return new string[] { Application.persistentDataPath + "/bin/Card/Circle00000.bin" }; }
    }

    protected override int Count
    {
        get { return 99999; }
    }
}

public class Piece : PackageBases
{
    protected override string[] FileName
    {
        get { return new string[] { Application.persistentDataPath + "/bin/Card/Piece00000.bin" }; }
    }

    protected override int Count
    {
        get { return 99999; }
    }
}

public class Sp : PackageBases
{
    protected override string[] FileName
    {
        get { return new string[] { Application.persistentDataPath + "/bin/Adv/sp00000.bin" }; }
    }

    protected override int Count
    {
        get { return 99999; }
    }
}

public class Thumb : PackageBases
{
    protected override string[] FileName
    {
        get { return new string[] { Application.persistentDataPath + "/bin/Card/Thumb00000.bin" }; }
    }

    protected override int Count
    {
        get { return 99999; }
    }
}

public class Tips : PackageBases
{
    protected override string[] FileName
    {
        get { return new string[] { Application.persistentDataPath + "/bin/Tips/Tips00000.bin" }; }
    }

    protected override int Count
    {
        get { return 99999; }
    }
}
