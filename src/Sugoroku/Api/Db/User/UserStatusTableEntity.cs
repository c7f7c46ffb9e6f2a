/*
 * Holds a player's status row: experience, stamina and its recovery time, login date, score, orbs,
 * medals, rings, gacha points, name, rank, and the caps on cards, stamina, friends and cost.
 * UserApiBroker.GetUserStatus fills one from the server reply.
 */
using System;

namespace Sugoroku.Api.Db.User
{
	public class UserStatusTableEntity : TableEntity
	{
		public UserStatusTableEntity()
		{
		}

		public int UserId
		{
			get;
			set;
		}

		public Int64 Exp
		{
			get;
			set;
		}

		public int Stamina
		{
			get;
			set;
		}

		public DateTime DateRecovery
		{
			get;
			set;
		}

		public DateTime DateLogin
		{
			get;
			set;
		}

		public int Score
		{
			get;
			set;
		}

		public Byte Orb
		{
			get;
			set;
		}

		public Int64 Medal
		{
			get;
			set;
		}

		public int Ring
		{
			get;
			set;
		}

		public int GachaPoint
		{
			get;
			set;
		}

		public String Name
		{
			get;
			set;
		}

		public int Rank
		{
			get;
			set;
		}

		public int MaxCard
		{
			get;
			set;
		}

		public int StaminaMax
		{
			get;
			set;
		}

		public int FriendMax
		{
			get;
			set;
		}

		public int CostMax
		{
			get;
			set;
		}

		public void Copy(UserStatusTableEntity src)
		{
			if (src == null)
			{
				return;
			}

			// Copy includes the inherited insert and update dates, so the target becomes a
			// duplicate of every property; a null source is ignored.
			DateUpdate = src.DateUpdate;
			DateInsert = src.DateInsert;
			UserId = src.UserId;
			Exp = src.Exp;
			Stamina = src.Stamina;
			DateRecovery = src.DateRecovery;
			DateLogin = src.DateLogin;
			Score = src.Score;
			Orb = src.Orb;
			Medal = src.Medal;
			Ring = src.Ring;
			GachaPoint = src.GachaPoint;
			Name = src.Name;
			Rank = src.Rank;
			MaxCard = src.MaxCard;
			StaminaMax = src.StaminaMax;
			FriendMax = src.FriendMax;
			CostMax = src.CostMax;
		}
	}
}
