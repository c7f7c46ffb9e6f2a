/*
 * Tracks timed status conditions for a unit. Each UnitCondition holds a type, a remaining turn
 * count and an optional effect value. The manager adds conditions, counts down their turns with
 * Next, removes expired ones, and answers queries by type. Count mirrors the list size and is
 * saved ahead of the records, so it must be updated after every change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

//状態異常(ステータス異常)管理クラス

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
public class UnitCondition
{
	public short	Type;		//タイプ
	/// <summary>
	/// Turns left; Next lowers it by one and never below 0.
	/// </summary>
	public short	Turn;
	public float	EffectVal;
	public short	EffectType;

	public UnitCondition()
	{
		ClassInit(-1,0,-1,-1f);
	}
	public UnitCondition(int type,int turn)
	{
		ClassInit(type,turn,-1,-1f);
	}
	public UnitCondition(int type,int turn,int effecttype,float effectval)
	{
		ClassInit(type,turn,effecttype,effectval);
	}

	void ClassInit(int type,int turn,int effecttype,float effectval)
	{
		Type = (short)type;
		Turn = (short)turn;
		EffectType = (short)effecttype;
		EffectVal = effectval;
	}

	public void Next()
	{
		Turn--;
		
		if(Turn <=0)
		{
			Turn = 0;
		}
		
	}

	public void Read(ref BinaryReader br)
	{
		this.Type = br.ReadInt16();
		this.Turn = br.ReadInt16();
		this.EffectType = br.ReadInt16();
		this.EffectVal = br.ReadSingle();
	}
	public void Write(ref BinaryWriter bw)
	{
		// Each record is 10 bytes (three Int16 values, then one Single), and Read must use the
		// same order.
		bw.Write(this.Type);
		bw.Write(this.Turn);
		bw.Write(this.EffectType);
		bw.Write(this.EffectVal);
	}
}


[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
public class UnitConditionManager
{
	List<UnitCondition> Cond;
	ushort				Count;

	public UnitConditionManager()
	{
		Cond = new List<UnitCondition>();
		Count = 0;
	}
	
	//一般ターン
	public void Add(int type,int turn)
	{
		Cond.Add(new UnitCondition(type,turn));
		// Count is refreshed after each change because the queries and Write loop up to Count, not
		// Cond.Count.
		Count = (ushort)Cond.Count;
	}
	//一ターンのみでその時の攻撃力とか防御だったり、ダメージを与えるとか
	public void Add(int type,int turn,int effecttype,float effectval)
	{
		Cond.Add(new UnitCondition(type,turn,effecttype,effectval));
		Count = (ushort)Cond.Count;
	}
	

	//----------------------------------
	
	private void Delete()
	{
		//死ターン削除
		for(int i=0;i < Cond.Count;i++)
		{
			// Removes the first expired entry and then rescans from the start, so all entries at 0
			// turns are gone before Delete returns.
			if(Cond[i].Turn <= 0)
			{
				Cond.Remove(Cond[i]);
				Delete();//再帰参照
				break;
			}
		}
	}
	
	//----------------------------------
	
	public void Next()
	{
		//ターン経過
		for(int i=0;i < Cond.Count;i++)
		{
			Cond[i].Next();
		}
		//終わったターンのパラメータを削除
		Delete();
		
		Count = (ushort)Cond.Count;
	}
	

	public bool IsCond(int Index)
	{
		for(int i=0;i  < Count;i++)
		{
			if(Cond[i].Type == Index)
			{
				return true;
			}
		}
		return false;
		
	}
	
	/// <summary>
	/// Returns the longest remaining turn count among entries of this type, or 0 if there are none.
	/// </summary>
	public int IsCondTurn(int Index)
	{
		int Ret = 0;
		for(int i=0; i < Count;i++)
		{
			if(Cond[i].Type == Index)
			{
				if( Ret < Cond[i].Turn )
				{
					Ret = Cond[i].Turn;
				}
			}
		}
		return Ret;
	}
	
	//効果のミックス
	public float   GetValue(int Index)
	{
		// Effects of the same type add up, so two entries of 0.2 and 0.3 give 0.5.
		float Val = 0.0f;
		for(int i=0;i  < Count;i++)
		{
			if(Cond[i].Type == Index)
			{
				Val += Cond[i].EffectVal;
			}
		}
		return Val;
	}






	public void Read(ref BinaryReader br)
	{
		// The ushort count is read first, and that many 10-byte records follow and are added to
		// Cond.
		Count = br.ReadUInt16();
		
		for(int i=0;i< Count;i++)
		{
			Cond.Add(new UnitCondition());
			Cond[i].Read(ref br);
		}
		
	}
	public void Write(ref BinaryWriter bw)
	{
		bw.Write(Count);
		
		for(int i=0;i < Count;i++)
		{
			Cond[i].Write(ref bw);
		}
	}
	
	//一応クリアしとく

	public void Clear()
	{
		Cond.Clear();
		Count = 0;
	}



}
