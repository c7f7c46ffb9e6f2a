/*
 * Holds one gacha entry parsed from the list reply. Init resets the base fields first, then zeroes
 * the numbers, empties Name and sets the three dates declared here to the current time.
 */
using UnityEngine;
using System;
using Sugoroku.Api.Db.User;

/// <summary>
/// ガチャ情報エンティティ
/// </summary>
public class GacListEntity : UserCardTableEntity
{
	public int GachaId {get; set;}									// ガチャID
	/// <summary>
	/// 1 means friend and 2 means stone; RespondGet drops entries with any other value.
	/// </summary>
	public sbyte CostType {get; set;}								// 通貨
	public ushort CostNum{get;set;}									// 必要枚数
	public ushort CostNumFirst { get; set; }						// 初回必要枚数
	public DateTime DataFirstReset {get;set;}						// 初回リセット日
	public int LotteryId{get;set;}									// あたり外れテーブル番号
	public sbyte Active{ get; set; }								// 開催設定
	public sbyte Week{ get; set; }									// 曜日設定
	public DateTime DataStart{get;set;}								// 開始日
	public DateTime DataEnd{get;set;}								// 終了日

	public string Name { get; set; }								// ガチャ名
	
	/// <summary>
	/// RespondGet never sets these two, so they stay at 0.
	/// </summary>
	public int EventCategory { get; set; }
	public int EventVersion { get; set; }

	
	//@Override
	public override void Init()
	{
		base.Init ();
		
		GachaId = 0;
		Name = string.Empty;
		CostType = 0;
		CostNum = 0;
		CostNumFirst = 0;
		DataFirstReset = DateTime.Now;
		LotteryId = 0;
		Active = 0;
		Week = 0;
		DataStart = DateTime.Now;
		DataEnd = DateTime.Now;
		EventCategory = 0;
		EventVersion = 0;
	}
}
