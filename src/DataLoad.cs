using UnityEngine;
using System.Collections;

/// <summary>
/// ダウンロード検証用コード
/// </summary>
public class DataLoad : SingletonMonoBehaviour<DataLoad>
{
	/// <summary>
	/// Image URLs queued by AddData. Their index matches the slot in textures.
	/// </summary>
	private ArrayList files = new ArrayList();
    public Texture2D[] textures;
    private bool isInstall;
    private int loadcount;
    public bool isInstallNow{
        get{return isInstall;}
    }
	
    /// <summary>
    /// 各ゲームオブジェクトのプログラム開始前に
    /// データ保持用オブジェクトをインスタンス化する
    /// </summary>
	void Awake()
	{
        // Keeps only the singleton instance and destroys duplicates.
        if(this!= SingletonMonoBehaviour<DataLoad>.Instance){
            Destroy(gameObject);
            return;
        }
		GameObject.Find("LoadImage").GetComponent<UI2DSprite>().enabled = false;
	}

    // 画像のロードを行う
    IEnumerator Downimages(int index)
    {
        // 取得するファイル名
        string url=(string)files[index];
        WWW web = new WWW(url);
        yield return web;
        if(web.error==null){
            textures[index] = web.texture;
            loadcount++;
        }else{
            Debug.LogError("download error.");
            loadcount++;
        }
        web.Dispose();
        web = null;
    }
		
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Install ends once every download has finished. The loading image is then hidden and the
        // queue cleared.
        if(isInstall && loadcount >=textures.Length){
            files.Clear();
            GameObject.Find("LoadImage").GetComponent<UI2DSprite>().enabled = false;
            isInstall=false;
        }
	}
    /// <summary>
    /// ファイルをロードリストに追加
    /// </summary>
    /// <param name='filename'>
    /// ファイルのパス
    /// </param>
    public void AddData(string filename)
    {
	    files.Add(filename);
    }
    /// <summary>
    /// インストール開始
    /// </summary>
    public void StartInstall()
    {
	    GameObject.Find("LoadImage").GetComponent<UI2DSprite>().enabled = true;
            isInstall=true;
	    loadcount = 0;
	    // Reallocated on every call, so textures from an earlier install are dropped.
	    textures = new Texture2D[files.Count];
	    for(int i=0;i<files.Count;++i)
	    {
		    StartCoroutine(Downimages(i));
	    }
    }
}
