/*
 * One row of the episode list. AdvGrid creates it through createInstance and fills its fields, and
 * Start copies them into its labels and NEW icon. A click marks the chapter read in the save data,
 * hides the icon and asks AdvListManager to play the script.
 */
using UnityEngine;
using Sugoroku;

namespace Sugoroku.AdvList.Widget
{
	public class AdvListButton : MonoBehaviour {
	
		/// <summary>
		/// ワールドの通し番号（既読フラグの添字）
		/// </summary>
		public int worldIdx;
		
		/// <summary>
		/// エピソードID
		/// </summary>
		public int stageId;
		
		/// <summary>
		/// シーン番号
		/// </summary>
		public int chapterId;
		
		/// <summary>
		/// 進捗番号
		/// </summary>
		public int chapterIdx;
		
		/// <summary>
		/// 既読(false = 新規)
		/// </summary>
		public bool isRead = false;
		
		/// <summary>
		/// ワールド名
		/// </summary>
		public string world = string.Empty;
		
		/// <summary>
		/// エピソード名
		/// </summary>
		public string episode = string.Empty;
		
		/// <summary>
		/// スクリプトファイル名
		/// </summary>
		public string fileName = string.Empty;

		// Use this for initialization
		void Start () {
		
			// ワールド名のターゲットを検索し、ラベルに登録されたワールド名の変更を行う
			UILabel worldLabel = gameObject.transform.Find("World").GetComponent<UILabel> ();
			worldLabel.text = world;
			
			UILabel episodeLabel = gameObject.transform.Find("Episode").GetComponent<UILabel> ();
			// chapterIdx counts from 0, so the first viewable chapter of a stage reads 第1話.
			episodeLabel.text = episode + " 第" + (chapterIdx + 1) + "話";
			
			GameObject newIcon = gameObject.transform.Find("NewIcon").gameObject;
			
			// 既読かどうかでNEWアイコンのアクティブを切り替える
			if (isRead == true) {
				newIcon.SetActive (false);
			} else {
				newIcon.SetActive (true);
			}
		}
	
		// Update is called once per frame
		void Update () {
		
		}
	
		void OnClick (){
			
			SoundPlayer.playSoundSE( SoundDefine.SE.SE_CURSOR, true );
			
			// フラグを格納する
			long flag = SingletonMonoBehaviour<AppSave>.Instance.appsave.ReviewFlag[worldIdx];

			// シナリオが既読であることに書き込み
			long cp_flag = ( 1L << ((stageId*3) + chapterId));
			
			// ORing in the bit keeps every other chapter's read state; the bit layout matches the
			// read check in AdvGrid.
			SingletonMonoBehaviour<AppSave>.Instance.appsave.ReviewFlag[worldIdx] = flag | cp_flag;
			
			SingletonMonoBehaviour<AppSave>.Instance.Write();
			
			// NEWアイコンを非表示にする
			GameObject newIcon = gameObject.transform.Find("NewIcon").gameObject;
			
			newIcon.SetActive (false);
			
			// マネージャーにクリックを通知
			GameObject.Find("AdvListManager").SendMessage("OnAdvListButtonClicked",gameObject);
		}
    
		public static GameObject createInstance()
		{
			GameObject returnObj = MyUtils.loadResourcePrefab("AdvList/AdvListButton","Prefab");
			// Setting parent keeps the world scale, so local scale is reset to 1 to size the row
			// in grid units.
			returnObj.transform.parent = GameObject.Find("UI Root/AdvList/Adv Scroll View/Adv Grid").transform;
			returnObj.transform.localScale = new Vector3(1f,1f,1f);
			return returnObj;
		}
	}
}
