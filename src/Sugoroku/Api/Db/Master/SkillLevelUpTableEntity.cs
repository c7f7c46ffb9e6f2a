/*
 * Holds a static list of skill level-up rows and turns them into a probability bonus for a given
 * skill level. ConnectStart must run first: it creates or empties the list and sets the connect
 * flag. Add then parses one dictionary per row and appends it, and ConnectEnd clears only the
 * flag. GetUpProbabilityValue scans the list for the first row whose category and type match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sugoroku.Api.Db.Master
{
    public class SkillLevelUpTableEntity : TableEntity
    {
        public SkillLevelUpTableEntity()
        {
        }

        private static List<SkillLevelUpTableEntity> valueList = null;
        /// <summary>
        /// Only IsConnect reports this flag; Add and GetUpProbabilityValue do not check it.
        /// </summary>
        private static bool fConnect = false;

        private UInt32 SkillCategory = 0;
        private UInt32 SkillType = 0;
        private float UpProbability = 0;

        //########################################################################
        //
        // 接続クラスインターフェース
        //
        //########################################################################
        public static bool IsConnect()
        {
            return fConnect;
        }

        public static void ConnectStart()
        {
            Clear();

            if (valueList == null)
            {
                valueList = new List<SkillLevelUpTableEntity>();
            }
            fConnect = true;
        }

        public static void ConnectEnd()
        {
            fConnect = false;
        }

		public static float GetUpProbabilityValue(int category, int type, int skillLv)
		{
            if (valueList == null)
            {
                return 0f;
            }

            for (int i = 0, count = valueList.Count; i < count; ++i)
            {
                // The int arguments are compared with the unsigned fields after widening, so a
                // negative category or type never matches, and the method falls through to 0.
                if (valueList[i].SkillCategory == category && valueList[i].SkillType == type)
                {
                    // The bonus grows linearly from zero at level 1. With lv_incremental 5 the row
                    // holds 0.05, and skillLv 3 gives 0.05 × 2 = 0.10. A skillLv below 1 yields a
                    // negative result.
                    return (valueList[i].UpProbability * (skillLv - 1));
                }
            }

            return 0f;
		}

        //########################################################################
        //
        // Private処理
        //
        //########################################################################
        public static void Add(IDictionary dict)
        {
            // Rows added before the first ConnectStart are dropped silently, because the list does
            // not exist yet.
            if (valueList == null)
            {
                return;
            }

            SkillLevelUpTableEntity entity = new SkillLevelUpTableEntity();
            entity.Set(dict);

            valueList.Add(entity);
        }

        private static void Clear()
        {
            if (valueList == null)
            {
                return;
            }

            valueList.Clear();
        }

        public void Set(IDictionary dict)
        {
            if (dict == null)
            {
                return;
            }

            DictionaryConverter dc = new DictionaryConverter( dict );
			SkillCategory = dc.convertUInt( "category", 0);
			SkillType = dc.convertUInt( "type", 0);
            // lv_incremental is read as a whole number of percent and scaled to a fraction, so 5
            // becomes 0.05; a missing key gives 0.
            UpProbability = (float)dc.convertUInt("lv_incremental", 0) * 0.01f;

            Log.i(" SkillLevelUpTableEntity : Set(" + SkillCategory + ", " + SkillType + ", " + UpProbability + ")");
        }
    }
}
