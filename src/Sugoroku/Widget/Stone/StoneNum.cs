/*
 * Shows one stone count (free, paid or total) on this object's UILabel. Every instance adds itself
 * to a shared static list in Awake and removes itself in OnDestroy. Update retries each frame
 * until the label, the stone broker and its table entity are available, writes the count followed
 * by 個, then disables itself. updateStoneNum re-enables every listed instance so each refreshes on
 * its next frame.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//石の個数UIのクラス
namespace Sugoroku.Widget.Stone
{
    public class StoneNum : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by all StoneNum instances.
        /// </summary>
        private static List<StoneNum> uiList = new List<StoneNum>();

        [SerializeField]
        private StoneType stoneType;

        public enum StoneType : byte
        {
            FREE,
            PAID,
            TOTAL,
        };

        //石個数UILabel
        private UILabel labelNum;    //自ゲームオブジェクトコンポーネントから取ってくる

        //石のデータ
        private UserStoneApiBroker stoneBroker;

        public static void updateStoneNum()
        {
            for(int i = 0, n = uiList.Count; i < n; ++i) {

                // Destroyed Unity objects compare equal to null, so such entries are skipped
                // rather than re-enabled.
                if(uiList[i] == null){
                    continue;
                }  

                uiList[i].enabled = true;
            }
        }

        void Awake()
        {
            if(!uiList.Contains(this)) {
                uiList.Add(this);
            }
        }

        void OnDestroy()
        {
            if(uiList.Contains(this)) {
                uiList.Remove(this);
            }
        }


        /*--------------------------------
         * 
         *  Update
         *  
         *  
        ---------------------------------*/
        void Update()
        {
            if(!initialize())
            {
                return;
            }

			if(stoneBroker.userStoneTableEntity == null){
				return;
			}

            string LABEL_UNIT_TEXT = "個";      

			if (stoneType == StoneType.FREE) {
				labelNum.text = stoneBroker.userStoneTableEntity.FreeStoneNum + LABEL_UNIT_TEXT;
			} else if(stoneType == StoneType.PAID) {
				labelNum.text = stoneBroker.userStoneTableEntity.PaidStoneNum + LABEL_UNIT_TEXT;
			}else{
				// Every type other than FREE and PAID, that is TOTAL, uses StoneNum.
				labelNum.text = stoneBroker.userStoneTableEntity.StoneNum + LABEL_UNIT_TEXT;
			}

			// Stops further updates until updateStoneNum enables this component again.
			enabled = false;
        }

        /*-------------------------
         * 
         *  初期化
         * 
        -------------------------*/
        private bool initialize()
        {
            //ゲームオブジェクト参照取得
            if (labelNum == null)
            {
                labelNum = gameObject.GetComponent<UILabel>();
            }


            //石の個数情報を動的に取得
            if (stoneBroker == null)
            {
                stoneBroker = ObjectAccess.getStoneBroker();
            }

            // Returns false while either reference is missing, so Update just returns and tries
            // again next frame.
            return (labelNum != null && stoneBroker != null);
        }
    }
}
