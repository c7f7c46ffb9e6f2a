/*
 * Extends a user card record with a per-draw new flag and rarity, both reset to 0 by Init.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;

/// <summary>
/// ガチャ実行時のEntity
/// </summary>
public class GacExecEntity : UserCardTableEntity
{

	public sbyte NewFlag { get; set; }					// 新規フラグ
	public int Rarity{get;set;}							// レアリティ

	//@Override
	public override void Init()
	{
		base.Init ();

		NewFlag = 0;
		Rarity = 0;
	}
}
