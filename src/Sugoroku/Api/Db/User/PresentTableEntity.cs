/*
 * Represents one present waiting for a user. initialize is private and createInstance is the
 * member that calls it: createInstance returns null for a null dictionary, and otherwise builds a
 * default instance and lets initialize read each key through DictionaryConverter with a fallback
 * value. The setters are private, so after creation only SetResultItem can change the type, the
 * values and the title.
 */
using System;
using System.Collections;
using Sugoroku.Api.Card;

namespace Sugoroku.Api.Db.User
{
    public class PresentTableEntity : TableEntity
    {
        public enum PresentType
        {
	        Card = 1,
	        Medal = 2,				// 冒険メダル
	        Soul = 3,				// ソウル
	        Stone = 4,				// 石(サーバー内部で処理をするため存在しない場合がある？)
	        Ticket = 5, 			// プレミアムチケット
	        FriendPoint = 6,		// うかつなガチャマシーン、友達ポイント
	        EventPoint = 7,			// イベントポイント
		}

        public PresentTableEntity()
        {
            PresentId = 0;
            UserId = 0;
            Title = null;
            Message = null;
            Receive = 0;
            // Until initialize runs, a present defaults to a medal with both values 0 and no
            // title, message or card.
            PType = PresentType.Medal;
            Value1 = 0;
            Value2 = 0;
            CardInfo = null;
        }

        public UInt32 PresentId
        {
            get;
            private set;
        }

        public UInt32 UserId
        {
            get;
            private set;
        }

        public String Title
        {
            get;
            private set;
        }

        public String Message
        {
            get;
            private set;
        }

        public int Receive
        {
            get;
            private set;
        }

        public PresentType PType
        {
            get;
            private set;
        }

        public int Value1
        {
            get;
            private set;
        }

        public int Value2
        {
            get;
            private set;
        }

        public UserCardTableEntity CardInfo
        {
            get;
            private set;
        }

        private void initialize(IDictionary presentDictionary, String dateFormat)
        {
            if (presentDictionary == null)
            {
                return;
            }

            DictionaryConverter dc = new DictionaryConverter(presentDictionary);

            UserId = dc.convertUInt("user_id", 0);
            PresentId = dc.convertUInt("present_id", 0);
            // A missing title becomes an empty string while a missing description stays null, so
            // callers must handle a null Message.
            Title = dc.convertString("title_text", String.Empty);
            Message = dc.convertString("description", null);

            Receive = dc.convertInt("receive", 0);
            // The int is cast without a range check; a missing type gives 0, which matches no
            // PresentType member.
            PType = (PresentTableEntity.PresentType)dc.convertInt("type", 0);
            Value1 = dc.convertInt("value_1", 0);
            // value_2 falls back to 1 when absent. For Card and Ticket, a zero or negative count
            // is raised to 1: type 1 with value_2 0 yields 1, while type 2 (Medal) with value_2 0
            // keeps 0.
            Value2 = dc.convertInt("value_2", 1);
            if (Value2 <= 0)
            {
                if (PType == PresentTableEntity.PresentType.Card ||
                    PType == PresentTableEntity.PresentType.Ticket)
                {
                    Value2 = 1;
                }
            }
            DateInsert = dc.convertDate("date_insert", dateFormat);
            DateUpdate = dc.convertDate("date_update", dateFormat);

            CardInfo = null;
            // card_info is read only when the key exists; otherwise CardInfo stays null, so
            // callers should test it before use, even for Card presents.
            if (DictionaryConverter.isExistKey(presentDictionary, "card_info") == true)
            {
                CardInfo = CardApiBroker.GetUserCard((IDictionary)presentDictionary["card_info"]);
            }

            dc = null;
        }

        public static PresentTableEntity createInstance(IDictionary presentDictionary, String dateFormat)
        {
            if (presentDictionary == null)
            {
                return null;
            }

            PresentTableEntity instance = new PresentTableEntity();
            instance.initialize(presentDictionary, dateFormat);

            return instance;
        }

        public void SetResultItem(Master.BoxTableEntity box)
        {
            // Replaces the type and both values from the box row and blanks the title, leaving the
            // ids, message, dates and CardInfo as they were. box.Type is cast straight to
            // PresentType, so the two numberings must agree.
            this.PType = (PresentTableEntity.PresentType)box.Type;
            this.Value1 = box.Value1;
            this.Value2 = box.Value2;

            this.Title = String.Empty;
        }
    }
}
