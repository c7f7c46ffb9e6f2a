/*
 * Holds the state of one enhancement across scene loads: the base card, the chosen materials, the
 * card returned by the server, and the stat increments from the last synthesis. It is a singleton
 * component. Start destroys any duplicate and keeps the surviving instance alive through
 * DontDestroyOnLoad. Other code finds it on the "Card Application Context" object and reads or
 * writes these properties directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing
{
    public class CardGrowingContext : SingletonMonoBehaviour<CardGrowingContext>
    {

        public UserCardTableEntity BaseCard { get; set; }

        public IList<UserCardTableEntity> MaterialCardList { get; set; }

        public UserCardTableEntity GrowingCard { get; set; }//強化ベースに選択した強化リストの戻りを格納する

        /// <summary>
        /// ExpAdd and the four Boost…Add values are filled from the synthesis result in
        /// CardSyntheticStrategy.Execute.
        /// </summary>
        public long ExpAdd { get; set; }

        public long BoostHpAdd { get; set; }

        public long BoostAtkAdd { get; set; }

        public long BoostSameSyncAdd { get; set; }

        public long BoostSkillLvAdd { get; set; }

        // Use this for initialization
        void Start(){
            if (this != CardGrowingContext.Instance) { //自分を参照でなくなったら、自分自身を消す
                Destroy(this.gameObject);
                return;
            }
            InitializeMaterialCardList();
            // Only the surviving instance reaches this point and persists across loads.
            DontDestroyOnLoad(this.gameObject);
        }

        // Update is called once per frame
        void Update () {
        }

        public void InitializeMaterialCardList()
        {
            MaterialCardList = new List<UserCardTableEntity>();
        }

        public int GetMaterialCardCount()
        {
            Debug.Log("Get material card count !");
            // MaterialCardList is null until Start or InitializeMaterialCardList has run, so
            // calling this earlier fails.
            return MaterialCardList.Count;
        }

        public UserCardTableEntity ElementAt(int materialCardNumber)
        {
            // The index is one-based: ElementAt(1) returns the first material, and 0 is out of
            // range.
            return MaterialCardList[materialCardNumber - 1];
        }

        public int IndexOf(UserCardTableEntity materialCard)
        {
            // Returns a zero-based index, or -1 when the card is absent. It matches with the
            // list's own equality, not by UniqueCardId as Contains does.
            return MaterialCardList.IndexOf(materialCard);
        }

        /// <summary>
        /// 選択済かどうかを返却する
        /// </summary>
        /// <returns>選択済の場合はtrue、未選択の場合は（素材リストにまだ存在しない場合は）false</returns>
        public bool Contains(UserCardTableEntity userCard)
        {
            foreach(UserCardTableEntity materialCard in MaterialCardList)
            {
                // Cards are matched by UniqueCardId, so a different object for the same owned card
                // still counts as selected.
                if (materialCard.UniqueCardId == userCard.UniqueCardId )
                {
                    return true;
                }
            }
            return false;
        }

        public bool isBaseCard(UserCardTableEntity userCard)
        {
            // With no base card chosen, no card is the base.
            if (BaseCard == null) return false;
            if (BaseCard.UniqueCardId == userCard.UniqueCardId)
            {
                return true;
            }
            return false;
        }

        public void SetGrowingStart()
        {
            // Clears the base, the materials and the result. The increment properties keep their
            // last values.
            BaseCard = null;
            InitializeMaterialCardList();
            GrowingCard = null;
        }
    }
}
