/*
 * Holds the player's map status on top of MapCharactorStatusData. Most values live in a bound
 * SaveManager.SugorokuData rather than in fields: HP totals, per-unit attack, bonus counters,
 * orbs, skill stones, tickets and the roulette count. initialize(data) binds the save data and
 * forwards a default parameter array to initialize(int[]). After the base setup, that method
 * appends the level and fills the upRate multipliers from the save's probabilities. Exp, medal and
 * event-point gains are scaled by upRate and then passed through MapSkillManager effects.
 * fNoDamage records whether HP has dropped since the last full heal; while it is set, raising the
 * HP rate refills TotalHp. Many methods do nothing when no save data is bound, so initialize must
 * run first.
 */
using UnityEngine;

/// <summary>
/// プレイヤーステータス情報
/// </summary>
public class MapPlayerStatusData : MapCharactorStatusData
{

	//============================================================================
	// クラス定数の宣言
	//============================================================================
	/// <summary>
	/// ジャックポット情報
	/// </summary>
	public const		int			ORB_NUM_FOR_JACKPOT = 3;		//!< ジャックポット発動に必要な玉数

	/// <summary>
	/// ステータスインデックス定義（株移動時結果表示用）
	/// </summary>
	public enum PlayerStatusIndex
	{
		/// <summary>
		/// Level is the index into the int[] passed to initialize, and Max is the largest array
		/// length that initialize accepts.
		/// </summary>
		Level  = 6,		//!< レベル	
		Max	   = 7,		//!< 最大値
	}

	/// <summary>
	/// プレイヤー特有ステータスインデックス定義
	/// </summary>
	public enum PlayerStatusRateIndex
	{
		/// <summary>
		/// Indexes into upRate; Max is the array's length, five.
		/// </summary>
		Hp = 0,			//!< Hp
		Atk,			//!< Atk
		Exp,			//!< 追加で獲得する経験値割合
		Medal,			//!< 追加で獲得するメダル割合
		Ep,				//!< EP加算値[SP]
		Max				//!< 最大値
	}

	// スキル所持数の最大値を99にしました
	public	const sbyte		SKILL_STONE_MAX = 99;	//!< 最大値

	/// <summary>
	/// Caps for the byte-sized box and card counters.
	/// </summary>
	private const int MAX_BOX_NUM = 255;		//!< BOX最大値
	private const int MAX_CARD_NUM = 255;		//!< カード最大値


	//============================================================================
	// クラス変数の宣言
	//============================================================================
	private SaveManager.SugorokuData		saveData;		//!< しおりデータ

	/// <summary>
	/// Multipliers, where 1.0 means no change. Exp, Medal and Ep are loaded from save data. Hp and
	/// Atk start at 0 and are raised to 1.0 by the guard in initialize.
	/// </summary>
	public float[]				upRate = new float[(int)PlayerStatusRateIndex.Max];		//!< リアルタイム上昇値
	/// <summary>
	/// Set by a full heal or by revival reaching max HP; cleared by any damage.
	/// </summary>
	private bool						fNoDamage = true;				//!< ダメージを受けていない
	private bool						fInfinityRoulette = false;		//!< ルーレット回数無限


	//============================================================================
	// クラスメソッドの実装
	//============================================================================
	#region class methods

	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns></returns>
	public bool initialize(SaveManager.SugorokuData data = null)
	{
		// A null argument falls back to the global save data. If that is also null, the method
		// returns false before the base initialization runs.
		if(data == null)
		{
			data = SaveManager.Instance.sugorokudata;
		}
		saveData = data;
		if(saveData == null)
		{
			return false;
		}
		
		// The whole array goes to base.initialize; this class itself reads only index 6, the
		// level.
		int[] initParam = new int[7]{
							0, 				// 0:HP 	現在値
							100,			// 1:HP		最大値
							10,				// 2:ATK	ベース値
							5,				// 3:exp	ベース値
							0,				// 4:medal	ベース値
							0,				// 5:EP		ベース値
							1,				// 6:level	現在値
						};
		return this.initialize(initParam);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns></returns>
	override public bool initialize(int[] param)
	{
		if(base.initialize(param) == false)
		{
			return false;
		}
		// プレイヤー特有パラメータの取得
		if(param.Length > (int)PlayerStatusIndex.Max)
		{
			// インデックス範囲外
			Log.i("Error!! MapPlayerStatusData:initialize() param size error");
			return false;
		}
		int	start = (int)PlayerStatusIndex.Level;
		int	end   = (int)PlayerStatusIndex.Max;
		// Runs once, for index 6, appending the level to statusParam.
		for(int i=start; i<end; i++)
		{
			this.statusParam.Add(param[i]);
		}

		// リアルタイム上昇値をセット
		if(this.saveData != null)
		{
			// Percentages become multipliers; for example, GetExp 150 gives 1.5.
			this.upRate[(int)PlayerStatusRateIndex.Exp]  = this.saveData.data.Probability.GetExp * 0.01f;
			this.upRate[(int)PlayerStatusRateIndex.Medal]= this.saveData.data.Probability.GetMedal * 0.01f;
			this.upRate[(int)PlayerStatusRateIndex.Ep]   = this.saveData.data.Probability.GetEp * 0.01f;
			// ルーレット回数セット
			if(this.saveData.data.Roulette.MaxVal == 0)
			{
				this.saveData.data.Roulette.MaxVal = 5;
				this.saveData.data.Roulette.Val    = this.saveData.data.Roulette.MaxVal;
			}
		}
		int length = (int)PlayerStatusRateIndex.Max;
		for(int rateIndex = 0; rateIndex < length; rateIndex++)
		{
			// 可能性があるのでガード
			if(this.upRate[rateIndex] <= 0)
			{
				this.upRate[rateIndex] = 1.0f;
			}
		}
		this.fNoDamage = true;
		fInfinityRoulette = false;
		return true;
	}

	/// <summary>
	/// プレイヤー特化ステータスの取得
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public float	getRate(int index, float errorValue = 1.0f)
	{
		// Out-of-range indexes return errorValue (1.0 by default) instead of throwing.
		if(index < 0 || index >= this.upRate.Length)
		{
			return errorValue;
		}
		return this.upRate[index];
	}

	/// <summary>
	/// プレイヤー特化ステータスレートアップ値セット
	/// </summary>
	/// <param name="index"></param>
	/// <param name="addValue"></param>
	public void	setRate(int index, float rate)
	{
		if(index < 0 || index >= this.upRate.Length)
		{
			return;
		}
		this.upRate[index] = rate;
	}

	/// <summary>
	/// プレイヤー特化ステータスレートアップ値加算処理
	/// </summary>
	/// <param name="index"></param>
	/// <param name="addValue"></param>
	public void	addRate(int index, float addValue)
	{
		// The result is floored at 0; for example, 1.0 + (-1.5) is stored as 0.
		float	rate = this.getRate(index) + addValue;
		// マイナスになる場合
		if(rate < 0)
		{
			rate = 0;
		}
		this.setRate(index, rate);
		// HPアップの時ダメージを受けていないならMaxHp加算
		if(index == (int)PlayerStatusRateIndex.Hp && this.fNoDamage)
		{
			// While undamaged, raising the HP rate refills current HP to the recomputed max.
			this.saveData.data.TotalHp = this.getMaxHp();
		}
	}

	/// <summary>
	/// ステータスアップ
	/// </summary>
	/// <param name="index"></param>
	/// <param name="addBaseValue"></param>
	/// <param name="fUpdate"></param>
	/// <returns>スキル効果時のベース値を返す</returns>
	public int	statusUp(int index, int addBaseValue, bool fUpdate)
	{
		// Only Hp and Atk are handled. Their value passes through the skill manager's effect when
		// one exists, and is applied only if fUpdate is set, so false returns a preview. Other
		// indexes return addBaseValue unchanged.
		PlayerStatusRateIndex			pIndex = (PlayerStatusRateIndex)index;
		MapSkillManager	skMngr = MapSkillManager.Instance;
		switch(pIndex)
		{
			case PlayerStatusRateIndex.Hp:
				if(skMngr != null)
				{
					addBaseValue = skMngr.effectUpHp(addBaseValue);
				}
				if(fUpdate)
				{
					this.addHp(addBaseValue);
				}
				break;
			case PlayerStatusRateIndex.Atk:
				if(skMngr != null)
				{
					addBaseValue = skMngr.effectUpAtk(addBaseValue);
				}
				if(fUpdate)
				{
					this.addAtk(addBaseValue);
				}
				break;
		}
		return addBaseValue;
	}

	/// <summary>
	/// 現在HPの取得
	/// </summary>
	/// <returns></returns>
	override public int getHp()
	{
		if(this.saveData == null)
		{
			return 0;
		}
		return this.saveData.data.TotalHp;
	}

	/// <summary>
	/// HP回復
	/// </summary>
	/// <param name="add"></param>
	public void		addHp(int add)
	{
		if(this.saveData == null)
		{
			return;
		}
		// Current and max HP rise by the same amount, so the gap between them is kept.
		this.saveData.data.TotalHp    += add;
		this.saveData.data.TotalMaxHp += add;
	}

	/// <summary>
	/// 最大値の取得
	/// </summary>
	/// <returns></returns>
	override public int getMaxHp()
	{
		if(this.saveData == null)
		{
			return 0;
		}
		SaveManager.SugorokuData.Data	sd = this.saveData.data;
		float 							rate = 1.0f;
		int								count = sd.PlayerParam.Length;
		// rate = 1 + Σ(1 − HpRevise) over every PlayerParam entry, so each entry must be non-null.
		// All 1.0 gives 1; one unit at 0.8 gives 1.2; one at 1.1 gives 0.9.
		for(int i=0; i<count; i++)
		{
			// 減少の時はマイナスなので加算すればよい
			rate += 1.0f - sd.PlayerParam[i].HpRevise;
		}
		return (int)(sd.TotalMaxHp * rate);
	}

	/// <summary>
	/// ダメージ計算
	/// </summary>
	/// <param name="rate"></param>
	/// <returns></returns>
	public int	getDamageValue(float rate)
	{
		// 0以下はエラー
		if(rate <= 0)
		{
			return 0;
		}

		if(this.saveData == null)
		{
			return 0;
		}
		SaveManager.SugorokuData.Data	sd = this.saveData.data;
		// 最少が1
		int	value = Mathf.FloorToInt(this.getMaxHp() * rate);
		if(value <= 0)
		{
			value = 1;
		}
		return value;
	}

	/// <summary>
	/// ダメージ
	/// </summary>
	/// <returns>死んじゃう時はtrue</returns>
	public bool		damage(int value)
	{
		// とりあえず0超が引数である事
		if(value <= 0)
		{
			return false;
		}
		if(this.saveData == null)
		{
			// ゲームに入っていないので通さない
			return false;
		}
		// Any positive hit clears fNoDamage, so later HP rate increases no longer refill HP until
		// a full heal.
		this.fNoDamage = false;
		this.saveData.data.TotalHp -= value;
		// ０以下になった時死んだ判定
		if(this.saveData.data.TotalHp <= 0)
		{
			this.saveData.data.TotalHp  = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 復帰値の算出
	/// </summary>
	/// <param name="rate"></param>
	/// <returns></returns>
	public int	getRevivalValue(float rate)
	{
		int	maxHp = this.getMaxHp();
		// A non-positive rate is raised to 1% of max HP; max 3000 then gives 30.
		if(rate <= 0.0f)
		{
			rate = 0.01f;
		}
		return Mathf.FloorToInt(maxHp * rate);
	}


	/// <summary>
	/// 復帰
	/// </summary>
	/// <param name="rate"></param>
	/// <returns></returns>
	public void		revival(int value = -1)
	{
		int	maxHp = this.getMaxHp();
		// -1の場合は全回復
		if(value < 0)
		{
			this.saveData.data.TotalHp = maxHp;
			this.fNoDamage = true;
			return;
		}
		this.saveData.data.TotalHp += value;
		if(this.saveData.data.TotalHp >= maxHp)
		{
			this.saveData.data.TotalHp  = maxHp;
			this.fNoDamage = true;
		}
	}
	/// <summary>
	/// Converts a fraction of max HP into an amount and heals by it. An int argument binds to the
	/// int overload instead.
	/// </summary>
	public void		revival(float rate)
	{
		this.revival(this.getRevivalValue(rate));
	}

	/// <summary>
	/// 現在ここの取得
	/// </summary>
	/// <returns></returns>
	override public int		getAtk()
	{
		// Base attack times the Atk multiplier, truncated to int.
		return (int)(base.getAtk() * this.getRate((int)PlayerStatusRateIndex.Atk));
	}
	/// <summary>
	/// カードのアタックアップ処理
	/// </summary>
	/// <param name="add"></param>
	public void		addAtk(int add)
	{
		if(this.saveData == null)
		{
			return;
		}
		SaveManager.SugorokuData.Data	sd = this.saveData.data;
		// 攻撃力追加
		int	count = sd.PlayerParam.Length;
		for(int i=0; i<count; i++)
		{
			// とりあえずお助けキャラにも加算している
			sd.PlayerParam[i].Attack += (short)add;
		}
	}

	/// <summary>
	/// 経験値
	/// </summary>
	/// <returns></returns>
	override public int		getExp()
	{
		if(this.saveData == null)
		{
			return 0;
		}
		return this.saveData.data.Bonus.Exp;
	}

	/// <summary>
	/// Goldの取得
	/// </summary>
	/// <returns></returns>
	override public int		getMedal()
	{
		if(this.saveData == null)
		{
			return 0;
		}
		return this.saveData.data.Bonus.Medal;
	}

	/// <summary>
	/// 経験値を加算
	/// </summary>
	/// <param name="add"></param>
	/// <param name="fMagniOn">上昇値がつく時はtrue（ストーリーは影響を受けない）</param>
	/// <returns></returns>
	public int		addExp(int add, bool fMagniOn=true)
	{
		if(this.saveData == null)
		{
			return 0;
		}
		int	value = add;
		if(fMagniOn)
		{
			// CeilToInt rounds up before the skill effect: 10 × 1.25 = 12.5 becomes 13. With
			// fMagniOn false, both the rate and the skill effect are skipped.
			value = Mathf.CeilToInt(add * this.getRate((int)PlayerStatusRateIndex.Exp));
			value = MapSkillManager.Instance.effectGetExp(value);
		}
		this.saveData.data.Bonus.Exp += value;
		return value;
	}
	/// <summary>
	/// お金を加算
	/// </summary>
	/// <param name="add"></param>
	/// <param name="fMagniOn">上昇値がつく時はtrue（ストーリーは影響を受けない）</param>
	/// <returns></returns>
	public int		addMedal(int add, bool fMagniOn=true)
	{
		if(this.saveData == null)
		{
			return 0;
		}
		int	value = add;
		if(fMagniOn)
		{
			value = Mathf.CeilToInt(add * this.getRate((int)PlayerStatusRateIndex.Medal));
			value = MapSkillManager.Instance.effectGetMedal(value);
		}
		this.saveData.data.Bonus.Medal += value;
		return value;
	}

	/// <summary>
	/// 玉を加算（3以上で☆7？）
	/// </summary>
	/// <param name="add"></param>
	/// <returns>上限に届いた場合はtrue</returns>
	public bool		addOrb(int add)
	{
		if(this.saveData == null)
		{
			return false;
		}
		// The orb count is an sbyte. Every change sets ConnectOrbOn. The method returns true once
		// the count reaches three; a negative result is clamped to 0.
		this.saveData.data.Item.Orb += (sbyte)add;
		MapGameControll.ConnectOrbOn = true;
		if(this.saveData.data.Item.Orb >= ORB_NUM_FOR_JACKPOT)
		{
			return true;
		}
		else if(this.saveData.data.Item.Orb < 0)
		{
			this.saveData.data.Item.Orb = 0;
		}
		return false;
	}

	/// <summary>
	/// 玉の数を返す
	/// </summary>
	/// <returns></returns>
	public int		getOrb()
	{
		return this.saveData.data.Item.Orb;
	}

	/// <summary>
	/// 玉の数を初期化
	/// </summary>
	public void resetOrb()
	{
		this.saveData.data.Item.Orb = 0;
		MapGameControll.ConnectOrbOn = true;
	}

	/// <summary>
	/// 精霊紀行してなかった＾＾；
	/// </summary>
	/// <param name="add"></param>
	public void addSoul(int add)
	{
		if(this.saveData == null)
		{
			return;
		}
		this.saveData.data.Bonus.Soul += add;
	}

	/// <summary>
	/// スキルストーン数を加算
	/// </summary>
	/// <param name="add"></param>
	/// <param name="fUpdate">更新するかどうかのフラグ</param>
	/// <returns>スキルストーンを加算したら true、上限に達して着ていたら false</returns>
	public bool addSkillStone(int add, bool fUpdate)
	{
		if(this.saveData == null)
		{
		    return false;
		}
		int	itemNum = this.saveData.data.SkillStone0;
		// 99おぶっている時は処理しない
		if(add >= 0 && itemNum >= SKILL_STONE_MAX)
		{
			return false;
		}
		// 0未満にはならない
		if(add < 0 && itemNum < -add)
		{
			return false;
		}
		int temp = itemNum + add;
		// 99を超えた時の値に設定
		if(temp > SKILL_STONE_MAX)
		{
			temp = SKILL_STONE_MAX;
		}
		
		if (fUpdate)
		{
			this.saveData.data.SkillStone0 = (sbyte)temp;
		}
		return true;
	}
	
	/// <summary>
	/// イベントポイントの加算
	/// </summary>
	/// <param name="add"></param>
	/// <param name="fMagniOn">上昇値がつく時はtrue（ストーリーは影響を受けない）</param>
	/// <returns></returns>
	public int		addEventPoint(int add, bool fMagniOn=true)
	{
		if(this.saveData == null)
		{
			return 0;
		}
		int	value = add;
		if(fMagniOn)
		{
			value = Mathf.CeilToInt(add * this.getRate((int)PlayerStatusRateIndex.Ep));
			value = MapSkillManager.Instance.effectGetEventPoint(value);
		}
		this.saveData.data.Bonus.EventPoint += value;
		return value;
	}

	/// <summary>
	/// 魔法石の加算
	/// </summary>
	/// <param name="add"></param>
	public void		addMagicStone(int add)
	{
		if(this.saveData == null)
		{
			return;
		}
		this.saveData.data.Bonus.Crystal += add;
	}

	/// <summary>
	/// 古文小剣の加算
	/// </summary>
	/// <param name="add"></param>
	/// <param name="index">攻撃：Atk 防御：Hp</param>
	public void addAncientDocument(int add, PlayerStatusRateIndex index)
	{
		if(this.saveData == null)
		{
			return;
		}
		switch(index)
		{
		case PlayerStatusRateIndex.Atk:
			// 力の剣
			this.saveData.data.Bonus.AncientDocOfPower += add;
			break;
		case PlayerStatusRateIndex.Hp:
			// 命の剣
			this.saveData.data.Bonus.AncientDocOfLife += add;
			break;
		}
	}

	/// <summary>
	///	宝箱の加算
	/// </summary>
	/// <param name="add"></param>
	/// <param name="tbType"></param>
	public void addTresureBox(int add, MapDefine.TresureBoxType tbType)
	{
		if(this.saveData == null)
		{
			return;
		}
		switch(tbType)
		{
		case MapDefine.TresureBoxType.Red:
			// Each box counter is clamped at 255; for example, 250 + 10 stores 255.
			if (saveData.data.Bonus.BoxRed + add > MAX_BOX_NUM)
			{
				this.saveData.data.Bonus.BoxRed = MAX_BOX_NUM;
			} else {
				this.saveData.data.Bonus.BoxRed += (byte)add;
			}
			break;
		case MapDefine.TresureBoxType.White:
			if (saveData.data.Bonus.BoxSilver + add > MAX_BOX_NUM)
			{
				this.saveData.data.Bonus.BoxSilver = MAX_BOX_NUM;
			} else {
				this.saveData.data.Bonus.BoxSilver += (byte)add;			
			}
			break;
		case MapDefine.TresureBoxType.Gold:
			if (saveData.data.Bonus.BoxGold + add > MAX_BOX_NUM)
			{
				this.saveData.data.Bonus.BoxGold = MAX_BOX_NUM;
			} else {
				this.saveData.data.Bonus.BoxGold  += (byte)add;			
			}
			break;
		case MapDefine.TresureBoxType.Black:
			if (saveData.data.Bonus.BoxPlatinum + add > MAX_BOX_NUM)
			{
				this.saveData.data.Bonus.BoxPlatinum = MAX_BOX_NUM;
			} else {
				this.saveData.data.Bonus.BoxPlatinum += (byte)add;			
			}
			break;
		case MapDefine.TresureBoxType.Rainbow:
			if (saveData.data.Bonus.BoxRainbow + add > MAX_BOX_NUM)
			{
				this.saveData.data.Bonus.BoxRainbow = MAX_BOX_NUM;
			} else {
				this.saveData.data.Bonus.BoxRainbow += (byte)add;			
			}
			break;
		}
	}

	/// <summary>
	///	キャラ宝箱の加算
	/// </summary>
	/// <param name="add"></param>
	/// <param name="tbType"></param>
	public void addCharaBox(int add, MapDefine.TresureBoxType tbType)
	{
		if(this.saveData == null)
		{
			return;
		}
		switch(tbType)
		{
		case MapDefine.TresureBoxType.Red:
			// Same clamp at 255 for each character box counter.
			if (saveData.data.Bonus.CharaRed + add > MAX_CARD_NUM)
			{
				this.saveData.data.Bonus.CharaRed = MAX_CARD_NUM;
			} else {
				this.saveData.data.Bonus.CharaRed += (byte)add;
			}
			break;
		case MapDefine.TresureBoxType.White:
			if (saveData.data.Bonus.CharaWhite + add > MAX_CARD_NUM)
			{
				this.saveData.data.Bonus.CharaWhite = MAX_CARD_NUM;
			} else {
				this.saveData.data.Bonus.CharaWhite += (byte)add;			
			}
			break;
		case MapDefine.TresureBoxType.Gold:
			if (saveData.data.Bonus.CharaGold + add > MAX_CARD_NUM)
			{
				this.saveData.data.Bonus.CharaGold = MAX_CARD_NUM;
			} else {
				this.saveData.data.Bonus.CharaGold += (byte)add;			
			}
			break;
		case MapDefine.TresureBoxType.Black:
			if (saveData.data.Bonus.CharaBlack + add > MAX_CARD_NUM)
			{
				this.saveData.data.Bonus.CharaBlack = MAX_CARD_NUM;
			} else {
				this.saveData.data.Bonus.CharaBlack += (byte)add;			
			}
			break;
		case MapDefine.TresureBoxType.Rainbow:
			if (saveData.data.Bonus.CharaRainbow + add > MAX_CARD_NUM)
			{
				this.saveData.data.Bonus.CharaRainbow = MAX_CARD_NUM;
			} else {
				this.saveData.data.Bonus.CharaRainbow += (byte)add;			
			}
			break;
		}
	}

	/// <summary>
	/// スロット用チケットを加算する
	/// </summary>
	/// <param name="value"></param>
	/// <param name="ticketId"></param>
	public void addTicket(int value, MapSlotTicketList.TicketType ticketId)
	{
		if(this.saveData == null)
		{
			return;
		}
		// Non-positive amounts are ignored.
		if ( value <= 0)
		{
			return;
		}
		switch(ticketId)
		{
		case MapSlotTicketList.TicketType.Red7:
			this.saveData.data.Bonus.Red777Ticket += (byte)value;
			break;
			// 青７
		case MapSlotTicketList.TicketType.Blue7:
			this.saveData.data.Bonus.Blue777Ticket += (byte)value;	
			break;
			// 玉
		case MapSlotTicketList.TicketType.Orb:
			this.saveData.data.Bonus.OrbTicket += (byte)value;	
			break;
		case MapSlotTicketList.TicketType.NoBlank:
			this.saveData.data.Bonus.HitTicket += (byte)value;
			break;
		}
	}

	/// <summary>
	/// ルーレット回数忘れ有りか？をセット（戦闘突入時の更新用）
	/// </summary>
	/// <param name="flag"></param>
	public void setRouletteInfinity(bool flag)
	{
		this.fInfinityRoulette = flag;
		// Stores the flag and passes it to the roulette count menu.
		MapMenuRouletteCount.setInfinity(flag);
	}

	/// <summary>
	/// ルーレット回数取得
	/// </summary>
	/// <returns></returns>
	public int getRouletteCount(bool fInfinitEnable = true)
	{
		if(fInfinitEnable && this.fInfinityRoulette)
		{
			// -1 is returned to mean infinite. Passing false reads the stored count instead.
			return -1;
		}
		return this.saveData.data.Roulette.Val;
	}

	/// <summary>
	/// ルーレット回数を増やす処理
	/// </summary>
	/// <param name="add"></param>
	/// <returns>現在のルーレット回数を返す</returns>
	public int addRouletteCount(int add)
	{
		// Reads the stored count even during infinite mode. Decreases are skipped while infinite,
		// increases are still stored, and the count is floored at 0; for example, 2 − 3 stores 0.
		int	count = this.getRouletteCount(false);
		if(add < 0 && this.fInfinityRoulette)
		{
			return count;
		}
		count += add;
		if(count < 0)
		{
			count = 0;
		}
		this.saveData.data.Roulette.Val = (sbyte)count;
		return count;
	}

	/// <summary>
	/// ルーレットの回数を最大値まで戻す
	/// </summary>
	public void		resetRouletteCount()
	{
		// Restores the current count to MaxVal, which initialize defaults to 5 when it was 0.
		this.saveData.data.Roulette.Val    = this.saveData.data.Roulette.MaxVal;
	}
	#endregion // class methods
}
