/*
 * Holds one banner row built by DataApiBroker.GetBanner. The CATEGORY enum lists 0 to 8, while
 * Category is an int that StoreDataBanner divides by 100000 before comparing it with 5 and 6.
 */
using System;

namespace Sugoroku.Api.Db.Master
{
	public class BannerTableEntity : TableEntity
	{
		public enum CATEGORY : byte
		{
			URL		= 0,
			GACHA	= 1,
			EVENT	= 2,
			FRIEND	= 3,
			SHOP	= 4,
			SERIAL	= 5,
			INVITE	= 6,
			NEWS	= 7,
			NONE	= 8
		};
		public BannerTableEntity()
		{
		}
		
		public uint		BannerId	{get; set;}
		public string	Name		{get; set;}
		public byte		Priority	{get; set;}
		public int		Category	{get; set;}
		public string	Url			{get; set;}
		public DateTime	DateStart	{get; set;}
		public DateTime	DateEnd		{get; set;}
	}
}
