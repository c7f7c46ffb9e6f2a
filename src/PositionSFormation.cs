/*
 * Works out position-based skill buffs for a six-card deck. PositionSFormation keeps one Combo and
 * one Parallel PotisionSkill per deck slot. SetSkill clears both, then looks for runs of
 * neighbouring cards that share a COMBO_CHAIN skill, wrapping from the last slot to the first.
 * Each slot in a run is raised to that skill's effect value when enough cards and distinct
 * characters take part. PotisionSkill turns its percentage value into the amount added to a base
 * number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Friend;
using Sugoroku.Card;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;

public class PotisionSkill
{
	public PotisionSkill( string name, int type, float val, int calculation, int index)
	{
		Set( name, type, val, calculation, index);
	}

	//!< 付属スキル名.
	public string Name {get; set;}

	//!< 発動位置タイプ 1:コンボ, 2:パラレル.
	public int Type {get; set;}

	//!< 効果数値.
	public float Val {get; set;}

	//!< 効果計算式.
	public int Calculation {get; set;}

	//!< 発動インデックス.
	public int Index {get; set;}

	/// <summary>
	/// Val is a percentage, e.g. 20 gives 0.2.
	/// </summary>
	public float RateValue { get { return Val * 0.01f; }}


	private void Set( string name, int type, float val, int calculation, int index)
	{
		Name = name;
		Type = type;
		Val = val;
		Calculation = calculation;
		Index = index;
	}

	/**
	 * バフの更新 */
	public void UpGrade( string name, int type, float val, int calculation, int index)
	{	
		// Only a strictly larger value replaces the entry, so of two equal buffs the first one set
		// is kept.
		if (Val < val)
		{
			Set (name, type, val, calculation, index);
		}
	}

	public void UpGrade( PotisionSkill buff)
	{
		UpGrade (buff.Name, buff.Type, buff.Val, buff.Calculation, buff.Index);
	}

	/**
	* 獲得変化値 */
	public int CalculationCollectionValue(int srcValue)
	{
		// A zero or negative value adds nothing.
		if( Val <= 0f )	
		{
			return 0;
		}
		// The bonus rounds up, e.g. a base of 55 with Val 10 gives 5.5, so 6, and
		// CalculationAddingValue returns 61.
		return Mathf.CeilToInt(srcValue * RateValue );
	}

	/**
	* 変化後の値を求める */
	public int CalculationAddingValue(int srcValue)
	{
		return srcValue + CalculationCollectionValue(srcValue);
	}
}

/**
 * p-コンボバフ.*/
public class PositionSFormation
{
	private const int DECK_MEMBER_MAX = 6;

	//! P-スキルの⑩配置されていビットの解析結果 1:combo 2:prallel.
	private const int PLACE_SKL_INDEX = 3;

	//! 付属のP-スキル名.
	PotisionSkill[] Parallel = new PotisionSkill[DECK_MEMBER_MAX];
	PotisionSkill[] Combo = new PotisionSkill[DECK_MEMBER_MAX];


	/**
	 * コンストラクタ */
	public PositionSFormation()
	{
		Clean ();
	}

	/**
	 * データの初期化 */
	public void Clean()
	{
		for( int i = 0; i < DECK_MEMBER_MAX; i++ )
		{
			// The reset state has an empty name and value 0, so any buff with a positive value
			// will replace it through UpGrade.
			Combo[i] = new PotisionSkill(string.Empty, 1, 0f, 1 , i);
			Parallel[i] = new PotisionSkill(string.Empty, 2, 0f, 1 , i);
		}
	}

	/**
	* パラレルバフのコンテナ */
	public PotisionSkill[] GetParallel()
	{
		return Parallel;
	}

	/**
	* コンボのバフコンテナ */
	public PotisionSkill[] GetCombo()
	{
		return Combo;
	}

	//////////////////////////////////
	/**
	 * 描画コンテンツのリストを取得 */
	private List<PotisionSkill> GetDrawContents( ref PotisionSkill[] pskl)
	{
		List<PotisionSkill> SklName = new List<PotisionSkill>();
		// Entries are merged by name, keeping the first slot that has each name; slots still at
		// the reset state all share the empty name and collapse into one entry.
		for( int i = 0; i < pskl.Length ; i++ )
		{
			bool isPush = true;
			string name = pskl[i].Name;
			for( int j = 0; j < SklName.Count; j++ )
			{
				if( SklName[j].Name == name )
				{
					isPush = false;
				}
			}
			
			if( isPush )
			{
				SklName.Add( pskl[i] );
			}
		}
		return SklName;
	}

	/**
	* 描画するパラレルスキル名一覧 */
	public List<PotisionSkill> GetParallelDrawContents()
	{
		return GetDrawContents( ref Parallel );
	}
	
	/**
	* 描画するコンボスキル名一覧 */
	public List<PotisionSkill> GetComboDrawContents()
	{
		return GetDrawContents( ref Combo );
	}

	/**
	 * 該当するスキル一致するか */
	private bool IsExistSkill(CardApplicationContext cardContext, UserCardTableEntity userCard, uint baseSkillId)
	{
		// An empty slot never matches, which ends a chain there.
		if( userCard.CardId == 0 )
		{
			return false;
		}
		
		CardMasterListJSONEntity masterCard = cardContext.GetMasterCardWithSkillIdList( userCard.CardId );

		IList<Sugoroku.Api.Db.Master.CardSkillTableEntity> skls = masterCard.SkillList;
		foreach( Sugoroku.Api.Db.Master.CardSkillTableEntity sklTbl in skls )
		{
			if( baseSkillId == sklTbl.SkillId ) {return true;}
		}

		return false;
	}

	/**
	* タイプを取得 */
	private int PositionSklType( Sugoroku.Api.Db.Master.SkillTableEntity skl)
	{
		// Counts the non-zero target ids: none gives 0, one or two give 1 (combo), and three or
		// more give 2 (parallel).
		int type = 0;
		if( skl.TargetId1 > 0 ) { type++;}
		if( skl.TargetId2 > 0 ) { type++;}
		if( skl.TargetId3 > 0 ) { type++;}
		if( skl.TargetId4 > 0 ) { type++;}
		if( skl.TargetId5 > 0 ) { type++;}
		if( skl.TargetId6 > 0 ) { type++;}
		if( skl.TargetId7 > 0 ) { type++;}
		if( type == 0           ) { return 0;}
		if( type > 2            ) { return 2;}
		return 1;
	}

	/**
	 * デッキからバフを解析する */
	public void SetSkill( DeckTableEntity deck )
	{
		CardApplicationContext cardApp = GameObject.Find( "Card Application Context" ).GetComponent<CardApplicationContext>();
		IList<UserCardTableEntity> userCardList = cardApp.GetUserCardListInDeckAddingFriend( deck );
		SetSkill( userCardList );
	}


	/**
	 * カード一覧からバフを解析する */
	public void SetSkill( IList<UserCardTableEntity> userCardList )
	{
		Clean();
		CardApplicationContext cardApp = GameObject.Find( "Card Application Context" ).GetComponent<CardApplicationContext>();

		for( int i = 0; i < DECK_MEMBER_MAX; i++ )
		{
			// userCardList must hold at least six entries, because slots 0 to 5 are read directly.
			UserCardTableEntity userCard = userCardList[i];
			//! カードがない時.
			if( userCard.CardId == 0 ) {continue;}


			CardMasterListJSONEntity masterCard = cardApp.GetMasterCardWithSkillIdList( userCard.CardId );

			IList<Sugoroku.Api.Db.Master.CardSkillTableEntity> skls = masterCard.SkillList;
			foreach( Sugoroku.Api.Db.Master.CardSkillTableEntity sklTbl in skls )
			{
				Sugoroku.Api.Db.Master.SkillTableEntity skl = cardApp.SkillDictionary[ sklTbl.SkillId ];

				List<PotisionSkill> buflevel = new List<PotisionSkill>(); 

				int type = PositionSklType(skl);
				if( type == 0 ) {continue;}
				//COMBO_CHAIN
				if( skl.Category == (int)CardDefine.SKILL_CATEGORY.COMBO_CHAIN )
				{
					// Checks up to five slots after i; e.g. from slot 4 the order is 5, 0, 1, 2,
					// 3.
					for( int chainIndex = i+1; chainIndex < i+1+ 5 /* 最大チェイン数5つ先まで調べる */; chainIndex++ )
					{
						int jposition = chainIndex;
						if( jposition >= DECK_MEMBER_MAX )
						{
							// Wraps past the last slot, so slot 6 becomes 0.
							jposition -= DECK_MEMBER_MAX;
						}

						if( IsExistSkill( cardApp, userCardList[ jposition ], sklTbl.SkillId ) )
						{
							// The starting card is added before the first match, so a run from
							// slot 4 with matches at 5 and 0 gives indices 4, 5 and 0.
							if( buflevel.Count <= 0 )
							{
								buflevel.Add( new PotisionSkill( sklTbl.SkillName, type, skl.EffectValue1, skl.EffectValue2, i ));
							}
							//! チェインそのものスキルも追加する.
							buflevel.Add( new PotisionSkill( sklTbl.SkillName, type, skl.EffectValue1, skl.EffectValue2, jposition ));
						}
						else
						{
							//! 1つでも一致しなければ、中断する.
							break;
						}
					}
				}

				//! 効果対象の場合.
				if( type > 0 )
				{
					// A combo needs at least two cards in the run and a parallel at least three.
					// Skills that are not COMBO_CHAIN leave buflevel empty and stop here.
					int percent = type == 1 ? 2 : 3 ; // 2人が効果対象かまたは3人.
					//! 欲しい人数に達しているかチェック.
					if( buflevel.Count < percent )
					{
						continue;
					}

					//! 同キャラクターがいないかチェック
					List<int> character_list = new List<int>();
					bool is_add = true;
					for( int chkindex = 0; chkindex < buflevel.Count; chkindex++ )
					{
						// Counts distinct characters among the matched cards; a duplicate is
						// skipped and later cards are still checked.
						is_add = true;
						CardMasterListJSONEntity chk = cardApp.GetMasterCardWithSkillIdList( userCardList[ buflevel[chkindex].Index].CardId );
						int character_id = chk.CharacterId;
						for( int j = 0; j < character_list.Count; j++)
						{
							if( character_list[j] == character_id )
							{
								is_add = false;
							}
						}

						if( is_add )
						{
							character_list.Add( character_id );
						}
					}

					// The run must also hold that many different characters, e.g. three cards of
					// only two characters do not meet a parallel's count.
					if( character_list.Count < percent )
					{
						continue;
					}

				}

				//! バフの設定.
				for( int sklindex = 0; sklindex < buflevel.Count; sklindex++)
				{
					// Each slot in the run is offered the buff; UpGrade keeps whichever skill on
					// that slot has the higher value.
					int index = buflevel[ sklindex ].Index;
					if( type == 1 )
					{
						Combo[index].UpGrade( buflevel[sklindex] );
					}
					else if( type == 2 )
					{
						Parallel[index].UpGrade( buflevel[sklindex] );
					}
				}
			}
		}
	}
}
