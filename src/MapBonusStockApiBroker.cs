/*
 * Sends bonus-group requests to the server and rebuilds the matching stock bonus singletons from
 * each response. One broker lives on its own GameObject; Instance creates it on first access and
 * deleteInstance tears it down. connection first cancels any running request, then picks the path
 * from the connection type, registers the response handler with Request and starts the base
 * OnConnect coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Sugoroku.Api;
using Sugoroku.Api.Db.Master;

public class MapBonusStockApiBroker : ExApiBroker
{
		private static MapBonusStockApiBroker instance = null;
		public static MapBonusStockApiBroker
		Instance
		{
			get{ return createInstance();}
		}

		public static MapBonusStockApiBroker
		createInstance()
		{
			if(instance==null){
				instance = new GameObject("MapBonusStockApiBroker").AddComponent<MapBonusStockApiBroker>();
			}
			return instance;
		}

		public static void
		deleteInstance()
		{
			if(instance!=null){
				instance.stopConnection();
				DestroyObject(instance.gameObject);
				instance = null;
			}
		}

		/// <summary>
		/// Indexed by CONN_TYPE value minus one, so the enum order after NONE must match this
		/// array: GET_LIST (1) maps to index 0 and REUSLT (2) to index 1.
		/// </summary>
		private static readonly string[] PATH_CONNECT = new string[] {
			"bonusgroup/list",
			"bonusgroup/result"
		};
	
		// @brief 通信種別
		public enum CONN_TYPE : byte {
			NONE=0,
			GET_LIST,
			REUSLT,
		};
	
		private CONN_TYPE connectType;
	
		public MapBonusStockApiBroker() {
		}		


		public void
		connection( CONN_TYPE cType, IDictionary<string,string> queryDict=null )
		{
			stopConnection();
			if(cType==CONN_TYPE.NONE) return;

			fConnect = true;
			fFailed = false;

			connectType = cType;

			switch(connectType)
			{
			case CONN_TYPE.GET_LIST:
				Request(PATH_CONNECT[(byte)cType-1], queryDict, ResponseGetList );
				break;
			case CONN_TYPE.REUSLT:
				Request(PATH_CONNECT[(byte)cType-1], queryDict, ResponseResult );
				break;
			}

			base.StartCoroutine("OnConnect");
		}
	
		public override void
		stopConnection()
		{
			connectType = CONN_TYPE.NONE;

			base.stopConnection();
		}
			
		protected override void
		execConnection()
		{
		}

		private void
		ResponseGetList( System.Object result )
		{
			StockBonusTableEntity.deleteInstance();
			StockBonusTableEntity.Instance.initialize((IDictionary)result);
		}

		private void
		ResponseResult( System.Object result )
		{
			// The old result is deleted first because createInstance builds a new one only when
			// none exists.
			StockBonusResultTableEntity.deleteInstance();
			StockBonusResultTableEntity.createInstance((IDictionary)result);
		}
}
