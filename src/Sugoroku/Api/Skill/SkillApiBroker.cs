/*
 * Loads skill master data and skill level-up values from the server. RespondSkillList deserializes
 * the skill list, and StoreSkillList maps each top-level value to a SkillTableEntity one frame at
 * a time. It then passes the map, keyed by SkillId, to the stored strategy and sets IsListFinish.
 * RequestSkillLevelUpValue opens the SkillLevelUpTableEntity table with ConnectStart.
 * StoreSkillLevelUpValue adds each entry across frames and closes the table with ConnectEnd.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Skill
{
    public class SkillApiBroker : ApiBroker
    {
        private const string PATH_LIST = "skill/mlist";
        private const string PATH_MLV  = "skill/mlv";

        /**スキルリスト取得終了フラグ */
        public bool IsListFinish { get; set; }
        /**スキルリレーション取得終了フラグ*/
        public bool IsRelationFinish { get; set; }

        private ISkillListStrategy skillListStrategy;

        private void Start()
        {

        }
        
        private void Update()
        {
        
        }
        
        public void RequestSkillList(ISkillListStrategy skillListStrategy)
        {
            // The strategy is kept in a field until StoreSkillList finishes, so a newer request
            // replaces the one that receives the result.
            this.skillListStrategy = skillListStrategy;
            StartCoroutine(GetJSON(
                PATH_LIST,
                RespondSkillList
                ));
        }

        /// <summary>
        /// No apiException check is made, so a failed request reaches StoreSkillList with an empty
        /// dictionary.
        /// </summary>
        public void RespondSkillList(string json)
        {
            //一つ目レイヤー.
            IDictionary apiResult = (IDictionary)MiniJSON.Json.Deserialize(json);
            if (apiResult == null)
            {
                // With an empty Hashtable the loop runs zero times, yet Execute is still called
                // with an empty map and IsListFinish becomes true.
                apiResult = new Hashtable();
            }

            StartCoroutine(StoreSkillList(apiResult));
        }

        private IEnumerator StoreSkillList(IDictionary apiResult)
        {
            IDictionary<uint,SkillTableEntity> skillDictionary = new Dictionary <uint,SkillTableEntity>();
            // The top-level keys are ignored, and each value is cast to IDictionary by the
            // foreach. A value of any other type throws InvalidCastException.
            foreach (IDictionary skillDict in apiResult.Values)
            {
                SkillTableEntity skill = GetSkill(skillDict);
                // A duplicate SkillId overwrites the earlier entry. A missing skill_id maps to 0.
                skillDictionary[skill.SkillId] = skill;
                // One skill per frame, so 200 skills take about 200 frames before Execute runs.
                yield return null;
            }

            //スペック確定.
            skillListStrategy.Execute(skillDictionary);

            // The flag is set only after Execute returns, so anyone polling it sees the strategy
            // already applied.
            IsListFinish = true;
            
            Log.i(" => skilllist : " + skillDictionary.Count);
        }

        // オブジェクトから、モデルにマッピング
        private SkillTableEntity GetSkill(IDictionary skillDictionary)
        {
            SkillTableEntity skill = new SkillTableEntity();
            
            DictionaryConverter dic = new DictionaryConverter(skillDictionary);
            skill.SkillId           = dic.convertUInt("skill_id", 0);
            skill.Category          = dic.convertByte("category", 0);
            skill.Name              = dic.convertString("name", string.Empty);
            skill.Type              = dic.convertByte("type", 0);
            skill.Turn              = (sbyte)dic.convertByte("turn", 0);
            skill.Target            = (sbyte)dic.convertByte("target", 0);
            skill.GraphicId         = dic.convertInt("graphic_id", 0);
            skill.EffectValue1      = dic.convertInt("effect_value_1", 0);
            skill.EffectValue2      = dic.convertInt("effect_value_2", 0);
            skill.EffectValue3      = dic.convertInt("effect_value_3", 0);
            skill.EffectValue4      = dic.convertInt("effect_value_4", 0);
            skill.EffectValue5      = dic.convertInt("effect_value_5", 0);
            skill.TargetId1         = dic.convertUInt("target_id_1", 0);
            skill.TargetId2         = dic.convertUInt("target_id_2", 0);
            skill.TargetId3         = dic.convertUInt("target_id_3", 0);
            skill.TargetId4         = dic.convertUInt("target_id_4", 0);
            skill.TargetId5         = dic.convertUInt("target_id_5", 0);
            skill.Description       = dic.convertString("description", string.Empty);
            // DATE_FORMAT comes from ApiBroker and must match the server's date text.
            skill.DateInsert        = dic.convertDate("date_insert", DATE_FORMAT);
            skill.DateUpdate        = dic.convertDate("date_update", DATE_FORMAT);
            // The unsigned event_category number is cast straight to the enum without a range
            // check.
            skill.EventCategory     = (AppEventDefine.Category)dic.convertUInt("event_category",0);
            skill.EventVersion      = (ushort)dic.convertUInt("event_version", 0);
            // FriendEnable is true only when the flag equals exactly 1.
            skill.FriendEnable      = (dic.convertByte("event_skill_friend_flag",0) == 1);
            dic = null;

            return skill;
        }


        /**
         * スキルマスター取得.
         */
        public void RequestSkillLevelUpValue()
        {
            //テーブルを初期化.
            SkillLevelUpTableEntity.ConnectStart();

            // ConnectStart has been called just before this request, so every response path has to
            // reach ConnectEnd.
            StartCoroutine(GetJSON(
                PATH_MLV,
                RespondSkillLevelUpValue
                ));
        }

        /**
         * スキルマスター取得.
         */
        public void RespondSkillLevelUpValue(string json)
        {
            Log.i("RespondSkillLevelUpValue JSON = " + json);

            //一つ目レイヤー.
            IDictionary apiResult = (IDictionary)MiniJSON.Json.Deserialize(json);
            if (apiResult == null)
            {
                // Closing the table even on a null result keeps it from staying open after a
                // failed or empty reply.
                SkillLevelUpTableEntity.ConnectEnd();
                return;
            }

            // 展開処理かける.
            StartCoroutine(StoreSkillLevelUpValue(apiResult));
        }

        private IEnumerator StoreSkillLevelUpValue(IDictionary result)
        {
            //２つ目レイヤー.
            if (result == null)
            {
                yield break;
            }

            foreach (string entityKey in result.Keys)
            {
                // Only each key's value is handed to Add, and one entry is added per frame.
                SkillLevelUpTableEntity.Add((IDictionary)result[entityKey]);

                // 展開を自粛
                yield return null;
            }

            //データを初期化.
            SkillLevelUpTableEntity.ConnectEnd();
            
        }

    }
}
