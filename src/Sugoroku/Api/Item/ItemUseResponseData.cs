/*
 * Carries the state of one item-use request and reports its result by SendMessage to a target
 * object, calling the success or failure method named at construction. SetResponse fills either
 * the used item id and count or the orb count, chosen by the ticket flag.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Sugoroku.Api;
using Sugoroku.Api.Db.User;
using UnityEngine;

namespace Sugoroku.Api.Item
{
	public struct ItemUseResponseData
	{
		private GameObject cbTarget;			// コールバックを行うオブジェクト
		private string cbSuccessMethod;			// 成功時コールバック先の関数名
		private string cbFailedMethod;			// 失敗時コールバック先の関数名

		/// <summary>
		/// orb seeds orbNum, which keeps that value on a ticket reply or an ApiException.
		/// </summary>
		public ItemUseResponseData(GameObject target, string success, string fail, string instance_code, int orb) : this()
		{
			this.cbTarget = target;
			this.cbSuccessMethod = success;
			this.cbFailedMethod = fail;
			
			itemId = 0;
			nowNum = 0;
			orbNum = orb;
			instanceCode = instance_code;
			fResponseTicket = false;
		}
		
		public int itemId { get; private set; }			// 使用したアイテムのカタログID [Response DATA]
		public int nowNum { get; private set; }			// 所持しているアイテム数       [Response DATA]
		public int orbNum { get; private set; }			// 所持オーブ数                   [Response Status]
		public string instanceCode { get; private set; }//
		public bool fResponseTicket { get; private set; }
		/*
		 * 結果受信
		 * （他と違い結果データと通知タイミングが異なるための用意）
		 */
		public void SetResponse(string json, ApiException apiException, bool fTicket)
		{
			fResponseTicket = fTicket;
			
			// Defaults to the failure method; only a call without an ApiException switches to the
			// success method.
			string cbMethod = cbFailedMethod;
			if (null == apiException) {
				// KeyValueのパターン変換（通常のパターン)
				IDictionary jsonResult = (IDictionary)Json.Deserialize(json);
				if (json != null) {
					
					// fTicket selects the reply's shape: item_id and num for a ticket use,
					// otherwise a user status whose Orb is kept.
					if( fTicket ){
						// convert JSON to item resut
						DictionaryConverter convert = new DictionaryConverter(jsonResult);
						itemId = convert.convertInt("item_id", 0);
						nowNum = convert.convertInt("num", 0);
						Log.i(" ItemApi Item Use >> " + this.itemId + " / " + this.nowNum);
					}else{
						
						// convert JSON to user player status
						UserStatusTableEntity userstate = UserApiBroker.GetUserStatus(jsonResult);
						
						orbNum = userstate.Orb;
						Log.i(" ItemApi Orb >> " + orbNum);
					}
				}
				
				cbMethod = cbSuccessMethod;
			}
			
			if (null != cbTarget && !string.IsNullOrEmpty(cbMethod)) {
				// アイテムリストのデータがセットされた旨を通達
				cbTarget.SendMessage(cbMethod, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		
	}
}
