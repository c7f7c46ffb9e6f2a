/*
 * Drives one player-side battle turn as a state machine stepped from Update. A roulette spin picks
 * a character, a highlight animation plays, attack particles run, and then the enemy takes damage
 * and shakes before the machine returns to idle. Skills and the special skill take a separate
 * path: the amount is computed on entry, applied once the skill manager reports idle, and control
 * then passes to the roulette. Most numbers live in the SaveManager singleton's battle and
 * sugoroku data, which these methods read and change in place. AttackValueRet carries each
 * computed amount from the step that computes it to the step that applies it, and AtkState and
 * SklState expose progress for outside polling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Sugoroku.Api.Db.Master;

/// <summary>
/// Forwards to NumberLabel's setValue so callers can set the number through a public, capitalized
/// method.
/// </summary>
public class BtlNumBase : NumberLabel {
    public void SetValue(int val) {
        base.setValue(val);
    }
}

public class BtlPlayer : MonoBehaviour {
    
    /// <summary>
    /// Index into the sugoroku skill list read by SkillEnter and SkillRun, so it must be set before
    /// entering SKILL; SpecialSkillEnter sets it to -1.
    /// </summary>
    public int UseSkl;
    /// <summary>
    /// Holds an amount between computing and applying it: the footer attack value in LightExit, the
    /// skill result in SkillEnter, or five times the party hit in SpecialSkillEnter.
    /// </summary>
    private int AttackValueRet;
    public int GetAttackValueRet {
        set { AttackValueRet = value; }
        get { return AttackValueRet; }
    }

	private BtlRoulette btlRoulette;
    private BtlSklManager skill;

    /// <summary>
    /// Each state's run callback calls SetState itself to move on; IDLE does nothing, so leaving it
    /// depends on an outside SetState call.
    /// </summary>
    public StateMachine<StateEnum> State = new StateMachine<StateEnum>();

    private GameObject CollidersObject;

    private BtlAlphaMove alphamove;

    /// <summary>
    /// Rebuilt in LightExit with one entry: the chosen character's kind minus one and its attack
    /// value.
    /// </summary>
    private List<PlayerVal> playerVal = new List<PlayerVal>();
    public List<PlayerVal> pval {
        get { return playerVal; }
    }

    private BtlManager btlmanager;

    /// <summary>
    /// Progress of the normal attack, polled through NowAttackState: ENTER, then RUN every frame,
    /// DAMAGE once enemy HP is reduced, and EXIT when the quake ends; only AttackStateClear returns
    /// it to NON.
    /// </summary>
    private AttackState AtkState = AttackState.NON;
    /// <summary>
    /// Progress of a skill or special skill, polled through NowSkillState and reset only by
    /// SkillStateClear.
    /// </summary>
    private AttackState SklState = AttackState.NON;

    public enum StateEnum {
        INIT, IDLE, APPEAR, DISAPPEAR, SKILL, SPECIALSKILL, ROULETTE, LIGHT, ATTACK, DAMAGE, MAX
    }

    public enum AttackState {
        NON,ENTER,RUN,DAMAGE,EXIT
    }

    public class PlayerVal {
        public byte Kind;
        public int Damage;
        public PlayerVal(byte kind, int damage) {
            Kind = kind;
            Damage = damage;
        }
    }

    /// <summary>
    /// SKILL through DAMAGE get enter, run and exit callbacks, while the first four states get only
    /// an update; the machine starts in INIT, whose update moves straight to IDLE.
    /// </summary>
    void SetState() {
        State.AddUpdate(StateEnum.INIT, Init);
        State.AddUpdate(StateEnum.IDLE, () => { });
        State.AddUpdate(StateEnum.APPEAR, Appear);
        State.AddUpdate(StateEnum.DISAPPEAR, Disappear);
        State.Add(StateEnum.SKILL,SkillEnter,SkillRun,SkillExit);
        State.Add(StateEnum.SPECIALSKILL, SpecialSkillEnter, SpecialSkillRun, SpecialSkillExit);
        State.Add(StateEnum.ROULETTE, RouletteEnter, RouletteRun, RouletteExit);
        State.Add(StateEnum.LIGHT, LightEnter, LightRun, LightExit);

        State.Add(StateEnum.ATTACK, AttackAnimationEnter, AttackAnimation, AttackAnimationExit);
        State.Add(StateEnum.DAMAGE, DamageAnimEnter, DamageAnim, DamageAnimExit);
        State.SetState(StateEnum.INIT);
    }

    // Use this for initialization
    void Awake () {
        // Lookups by scene object name; each object must exist when Awake runs, or GetComponent is
        // called on null and throws.
        btlRoulette = GameObject.Find("BtlRoulette").GetComponent<BtlRoulette>();
        skill = GameObject.Find("BtlManager").GetComponent<BtlSklManager>();
        btlmanager = GameObject.Find("BtlManager").GetComponent<BtlManager>();
        SetState();
    }

    void Start () {
	}

    void Update () {
        State.Update();
    }
    
    void Init() {
        State.SetState(StateEnum.IDLE);
    }

    void Appear() {

    }

    void Disappear() {

    }

    void LightEnter() {
        int Num = 0;

        // Picks the child of Sprites named by Num: hitValue 0 gives 0, otherwise |5 - hitValue| +
        // 1, so 2 gives 4, 5 gives 1 and 6 gives 2.
        if (btlRoulette.hitValue != 0) {
            Num = Math.Abs(5 - btlRoulette.hitValue) + 1;
        }

        alphamove = GameObject.Find("Sprites").transform.FindChild(Num.ToString()).GetComponent<BtlAlphaMove>();
    }

    void LightRun()
    {

        // alphamove.Run is polled every frame; moving to ATTACK runs LightExit, which reads the
        // attack value.
        if (alphamove.Run()) {
            State.SetState(StateEnum.ATTACK);
        }
    }

    void LightExit()
    {
        AttackValueRet = 0;
        playerVal.Clear();

        SaveManager.BtlData.EnemyUnitParameter enemy = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];
        // Greys the chosen character's footer icon; footer children are numbered hitValue + 1.
        GameObject.Find("FooterBase/" + (btlRoulette.hitValue + 1).ToString() + "/CharaIcon").GetComponent<UI2DSprite>().color = new Color(0.5f, 0.5f, 0.5f);

        // The attack value is parsed from the footer label text, so that label must hold a plain
        // integer or int.Parse throws.
        AttackValueRet = int.Parse(GameObject.Find("FooterBase/" + (btlRoulette.hitValue + 1).ToString() + "/Attack/Value").GetComponent<UILabel>().text);
        byte kind = (byte)((int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[btlRoulette.hitValue].Kind - 1);
        playerVal.Add(new PlayerVal(kind, AttackValueRet));

        // Particles started here are polled in AttackAnimation and removed in AttackAnimationExit.
        GameObject.Find("BtlManager").GetComponent<BtlAttackParticleManager>().CreateAttackParticles();
    }


    void AttackCharaApply()
    {

    }

    void AttackAnimationEnter()
    {

        AtkState = AttackState.ENTER;
    }


    void AttackAnimation()
    {
        // Counts finished conditions; the particle manager's IsFinish is the only one, and it
        // alone is enough to move to DAMAGE.
        int flag = 0;
        AtkState = AttackState.RUN;

        if( GameObject.Find("BtlManager").GetComponent<BtlAttackParticleManager>().IsFinish){
            flag++;
        }

        if( flag >=1 ){
            State.SetState( StateEnum.DAMAGE );
        }
    }

    /// <summary>
    /// Runs on the way to DAMAGE. It tilts the roulette back to 3.8 on x and returns the camera to
    /// (0, 0, -980), undoing the pose set in RouletteRun, then clears the particles and applies the
    /// attack.
    /// </summary>
    void AttackAnimationExit()
    {
        iTween.RotateTo(btlRoulette.gameObject, iTween.Hash("x", 3.8f, "time", 1f));
        Hashtable param = new Hashtable();
        param.Add("position", new Vector3(0, 0, -980));
        param.Add("islocal", true);
        param.Add("time", 0.8f);
        param.Add("delay", 0.4f);

        GameObject btlcamera = GameObject.Find("BattleCamera");
        iTween.MoveTo(btlcamera, param);
        GameObject.Find("BtlManager").GetComponent<BtlAttackParticleManager>().AllDestroy();
        GameObject.Find("BtlManager").GetComponent<BtlAttackParticleManager>().Init();

        AtkState = AttackState.DAMAGE;
        // Subtracts the amount read in LightExit from the current enemy's HP.
        SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].HitPoint -= AttackValueRet;
		// Zero or below is clamped to 1 during tutorial tips, so the enemy cannot be defeated
		// there, and to 0 otherwise.
		if( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].HitPoint <= 0 ){
			int hp  = GameObject.Find("BtlManager").GetComponent<BtlManager>().GetTutorialTipsActive() == BtlManager.TutorialType.BOSS_BTL ? 1 : 0;
			SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].HitPoint = hp;
		}

        // An enemy carrying condition 5 raises the absorb particle flag, which RouletteEnter
        // lowers again.
        if (SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.IsCond(5)) {
            AbsorbSkillParticle.IsFlg = true;
        }
        // Clears the per-turn record of which characters used a skill, which SkillRun sets bit by
        // bit.
        SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SklUseRecord = 0;
    }

    public void AttackStateClear()
    {
        AtkState = AttackState.NON;
    }

    /// <summary>
    /// Lets other components wait for a given attack step by comparing it with AtkState.
    /// </summary>
    public bool NowAttackState(AttackState state)
    {
        if (state == AtkState) {
            return true;
        }
        return false;
    }

    void DamageAnimEnter()
    {
		GameObject.Find("EnemyImg").GetComponent<Quake>().Init();
    }

    void DamageAnim()
    {
        // Quake.Run is polled until it reports done; returning to INIT then lands in IDLE on the
        // next update.
        if (GameObject.Find("EnemyImg").GetComponent<Quake>().Run())
        {
            AtkState = AttackState.EXIT;
            State.SetState(StateEnum.INIT);
        }
    }

    void DamageAnimExit()
    {

    }

    /// <summary>
    /// Fades the chosen icon from grey (0.5, 0.5, 0.5) toward (0.54, 1, 1) over interval seconds,
    /// one step per frame. The end color is set exactly afterwards because the last step can stop
    /// short of it.
    /// </summary>
    IEnumerator ColorChange(float interval)
    {
        float time = 0;
        float val = 0;
        UI2DSprite u2d = GameObject.Find("FooterBase/" + (btlRoulette.hitValue + 1).ToString() + "/CharaIcon").GetComponent<UI2DSprite>();
        while (time <= interval)
        {
            val = Mathf.Lerp(0f, 1f, time / interval);
            u2d.color = new Color(0.5f + (val * 0.04f), 0.5f + (val * 0.5f), 0.5f + (val * 0.5f));
            time += Time.deltaTime;
            yield return 0;
        }
        u2d.color = new Color(0.54f, 1, 1);
    }

    /// <summary>
    /// Enables the roulette's waiting action and unlocks skill use, except in the boss tutorial,
    /// where the lock is kept.
    /// </summary>
    void RouletteEnter() {

        btlRoulette.Isidle = true;
        btlRoulette.setEnableWaitingAction(true);

		if (GameObject.Find ("BtlManager").GetComponent<BtlManager> ().GetTutorialTipsActive () != BtlManager.TutorialType.BOSS_BTL) {
			MapBtlFooter.Instance.IsForcedLockUsedSkill = false;
		}

        AbsorbSkillParticle.IsFlg = false;
        
    }

    void RouletteRun() {

        // Skill use is locked as soon as the roulette starts rotating, so skills can be chosen
        // only before the spin.
        if (btlRoulette.IsMoveRotate() && MapBtlFooter.Instance.IsForcedLockUsedSkill == false) {
            MapBtlFooter.Instance.IsForcedLockUsedSkill = true;
        }

        // When the spin ends, the icon fades, the roulette tilts to 45 on x, and the camera moves
        // to (0, 74, -900) over 1.8 s after a 0.4 s delay; the state then goes to LIGHT.
        if (btlRoulette.GetFinish()) {
            StartCoroutine(ColorChange(0.2f));
            iTween.RotateTo(btlRoulette.gameObject, iTween.Hash("x", 45f, "time", 1f));
            Hashtable param = new Hashtable();
            param.Add("position", new Vector3(0, 74, -900));
            param.Add("islocal", true);
            param.Add("time", 1.8f);
            param.Add("delay", 0.4f);
            GameObject btlcamera = GameObject.Find("BattleCamera");
            iTween.MoveTo(btlcamera, param);

            State.SetState(StateEnum.LIGHT);
        }
    }

    void RouletteExit() {
        btlRoulette.Isidle = false;
        btlRoulette.setEnableWaitingAction(false);
    }

    /// <summary>
    /// Attack of character cid times value percent times a random factor, then scaled by 1 plus
    /// condition slots 1 and 2 read as percents. For example, Attack 1000, value 150, slots 20 and
    /// 10 and random 1.0 give 1500 × 1.3 = 1950, truncated to int.
    /// </summary>
    int BaseDamage(int cid,float value)
    {
        float my_attack = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[cid].cond.GetValue(1) / 100f;
        float up_atack = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[cid].cond.GetValue(2) / 100f;
        float total_atk = my_attack + up_atack;
        float damage = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[cid].Attack * value / 100f * UnityEngine.Random.Range(BtlDefine.RandamMin, BtlDefine.RandamMax);
        damage = damage * (1.0f + total_atk);
        return (int)damage;
    }

    /// <summary>
    /// Affinity multiplier from CardConst as a fraction, so 150 becomes 1.5, and negative results
    /// become 0. Callers pass kinds already reduced by one.
    /// </summary>
    float KindPercent(int myKind, int enemyKind)
    {
        byte my = (byte)myKind;
        byte enemy = (byte)enemyKind;
        float percent = CardConst.KindPercent(my, enemy) / 100f;
        if (percent <= 0) {
            percent = 0;
        }
        return percent;
    }

    public bool NowSkillState(AttackState state) {
        if (state == SklState) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Computes the skill's amount into AttackValueRet without applying it; SkillRun applies it
    /// later. value is EffectValue1 plus a level bonus from the skill-level table for the user's
    /// skillLevel.
    /// </summary>
    void SkillEnter() {
		SklState = AttackState.ENTER;

        skill.State.SetState( BtlSklManager.StateEnum.INIT );

        SaveManager.SugorokuData.SkillInfo info = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[UseSkl];
        int type = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[UseSkl].Type;
        SaveManager.BtlData.EnemyUnitParameter enemy = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];
        AbsorbSkillParticle.AbsorbEnemyTargetID = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex;

        float valuePercent = SkillLevelUpTableEntity.GetUpProbabilityValue(1, type, SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[info.CharaIdx].skillLevel);
        float value = info.EffectValue1 + valuePercent;

        // Type 4 takes a percent of the enemy's max HP, so max 5000 and value 10 give 500, and
        // puts condition 4 on the enemy for info.Turn turns.
        if (type == 4) {
            int dmg = (int)(enemy.MaxHitPoint * value / 100f);
			AttackValueRet = dmg;
            enemy.cond.Add(4, (int)info.Turn, info.EffectValue2, value);
        }
        else if (type == 6) {
            int dmg = (int)(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp * value / 100f);
			AttackValueRet = dmg;
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.cond.Add(3, info.Turn + 1, info.EffectValue2, value);
        }
        else if (type == 7) {
            int dmg = 0;
            for (int i = 0; i < 6; i++) {
                float my_attack = 1.0f + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[info.CharaIdx].cond.GetValue(1) / 100f;
                dmg += (int)(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].Attack * my_attack);
            }
            float percent = KindPercent(info.EffectValue2 - 1, enemy.Kind - 1);
            dmg = (int)(dmg * percent * UnityEngine.Random.Range(BtlDefine.RandamMin, BtlDefine.RandamMax));
            dmg = dmg - enemy.Defence;
            if (dmg <= 0) {
                dmg = 1;
            }
            DamegeSkill.Absorb = false;
            DamegeSkill.AbsorbDamage = 0;
			AttackValueRet = dmg;
        }
        else if (type == 8) {
            int dmg = 0;
            for (int i = 0; i < 6; i++) {
                float my_attack = 1.0f + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[info.CharaIdx].cond.GetValue(1) / 100f;
                dmg += (int)(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].Attack * my_attack);
            }

            dmg = (int)(dmg * UnityEngine.Random.Range(BtlDefine.RandamMin, BtlDefine.RandamMax));
            dmg = dmg - enemy.Defence;
            if (dmg <= 0) {
                dmg = 1;
            }
            DamegeSkill.Absorb = false;
            DamegeSkill.AbsorbDamage = 0;
			AttackValueRet = dmg;
        }
        else if (type == 9) {
            int dmg = 0;
            for (int i = 0; i < 6; i++) {
                float my_attack = 1.0f + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[info.CharaIdx].cond.GetValue(1) / 100f;
                dmg += (int)(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].Attack * my_attack);
            }

            dmg = (int)(dmg * UnityEngine.Random.Range(BtlDefine.RandamMin, BtlDefine.RandamMax));
            dmg = dmg - enemy.Defence;
            if (dmg <= 0) {
                dmg = 1;
            }
            // Type 9 also absorbs EffectValue3 percent of the final damage, so 800 damage at 25
            // absorbs 200.
            DamegeSkill.Absorb = true;
            DamegeSkill.AbsorbDamage = (int)(dmg * (info.EffectValue3 / 100f));
			AttackValueRet = dmg;
        }
        else if (type == 11) {
            int dmg = BaseDamage(info.CharaIdx, value);
            float percent = KindPercent(info.EffectValue2 - 1, enemy.Kind - 1);
            dmg = (int)(dmg * percent);
            dmg = dmg - enemy.Defence;
            if (dmg <= 0) {
                dmg = 1;
            }
            DamegeSkill.Absorb = false;
            DamegeSkill.AbsorbDamage = 0;
			AttackValueRet = dmg;
        }
        else if (type == 12) {
            int dmg = BaseDamage(info.CharaIdx, value);
            float percent = KindPercent(info.EffectValue2 - 1, enemy.Kind - 1);
            dmg = (int)(dmg * percent);
            dmg = dmg - enemy.Defence;
            if (dmg <= 0) {
                dmg = 1;
            }
            DamegeSkill.Absorb = true;
            DamegeSkill.AbsorbDamage = (int)(dmg * (info.EffectValue3 / 100f));
			AttackValueRet = dmg;
        }
        else if (type == 5) {
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.Add(5, (int)info.Turn, info.EffectValue2, value);
        }
    }

    void SkillRun() {
        SklState = AttackState.RUN;
        // Waits until the skill manager is back in IDLE, then applies the effect once and moves to
        // ROULETTE in the same call.
        if (skill.GetSklState == BtlSklManager.StateEnum.IDLE) {
            SaveManager.SugorokuData.SkillInfo info = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[UseSkl];

            // Marks the skill user's bit in SklUseRecord.
            BitFlag.Set(ref SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SklUseRecord, info.CharaIdx);

            int g_type = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[UseSkl].GraphicId;
            SaveManager.SugorokuData.SkillInfo skillinfo = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[UseSkl];

            // Type 4 spawns the PoisonDamage effect; the name lookup stops a second copy while one
            // exists.
            if (SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[UseSkl].Type == 4 && GameObject.Find("PoisonDamage") == null) {
                GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect/PoisonDamage"));
                obj.name = "PoisonDamage";
            }

            // Recomputes value the same way SkillEnter does, for the condition-based branches
            // below.
            float valuePercent = SkillLevelUpTableEntity.GetUpProbabilityValue(1, SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[UseSkl].Type, SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[skillinfo.CharaIdx].skillLevel);
            float value = skillinfo.EffectValue1 + valuePercent;

            // Graphic ids up to 12 deal AttackValueRet to the enemy, except for type 4, whose
            // SkillEnter step added a condition instead. Ids 13 to 15 heal the party up to
            // TotalMaxHp, and 16 does nothing here.
            if (g_type <= 12 && SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[UseSkl].Type != 4) {
                BtlSklCalc.Damage(ref SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].HitPoint, AttackValueRet);
            }
            else if (g_type == 13 || g_type == 14 || g_type == 15) {
                BtlSklCalc.Heal(ref SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp, SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp, AttackValueRet);
            }
            else if (g_type == 16) {
            }
            else if (g_type == 17) {
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.Add(0, (int)skillinfo.Turn, skillinfo.EffectValue2, value);
            }
            else if (g_type == 18 || g_type == 19 || g_type == 20) {

                // An EffectValue2 of 1 buffs only the user's attack, and any other value buffs
                // every party member; footer attack labels are refreshed for all members either
                // way.
                if (skillinfo.EffectValue2 == 1) {
                    SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[info.CharaIdx].cond.Add(1, skillinfo.Turn + 1, skillinfo.EffectValue2, value);
                    for (int i = 0; i < SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam.Length; i++) {
                        btlmanager.UpdateFooterAttack(i, true);
                    }
                }
                else {
                    for (int i = 0; i < SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam.Length; i++) {
                        SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].cond.Add(1, skillinfo.Turn + 1, skillinfo.EffectValue2, value);
                        btlmanager.UpdateFooterAttack(i, true);
                    }
                }
            }
            else if (g_type == 21 || g_type == 22 || g_type == 23) {
                // After adding condition 2 to the enemy, recomputes the header's six predicted
                // enemy action damages.
                SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.Add(2, (int)skillinfo.Turn, skillinfo.EffectValue2, value);

                int[] enemyActionDamage = new int[6];

                List<EnemyTableEntity> l_enemy = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().EnemyList;

                // Enemy, pattern and action tables are indexed by 1-based ids minus one.
                EnemyTableEntity curEnemy = l_enemy[BtlInit.GetEnemyID(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex) - 1];
                SaveManager.BtlData.EnemyUnitParameter enemyInfo = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];
                EnemyPatternEntity enemyPattern = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().PetternList[curEnemy.PatternId - 1];
                List<EnemyActionEntity> l_enemyAction = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().ActionList;

                float value2 = 100.0f;

                //自分のｱｯﾌﾟ、ﾀﾞｳﾝ値
                value2 += SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.GetValue(1);
                value2 -= SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond.GetValue(2);

                // Each prediction is Attack × action Value% × value2%, so Attack 200, Value 150
                // and value2 120 give 360.
                enemyActionDamage[0] = (int)(enemyInfo.Attack * (l_enemyAction[enemyPattern.Action1 - 1].Value / 100f) * (value2 / 100f));
                enemyActionDamage[1] = (int)(enemyInfo.Attack * (l_enemyAction[enemyPattern.Action2 - 1].Value / 100f) * (value2 / 100f));
                enemyActionDamage[2] = (int)(enemyInfo.Attack * (l_enemyAction[enemyPattern.Action3 - 1].Value / 100f) * (value2 / 100f));
                enemyActionDamage[3] = (int)(enemyInfo.Attack * (l_enemyAction[enemyPattern.Action4 - 1].Value / 100f) * (value2 / 100f));
                enemyActionDamage[4] = (int)(enemyInfo.Attack * (l_enemyAction[enemyPattern.Action5 - 1].Value / 100f) * (value2 / 100f));
                enemyActionDamage[5] = (int)(enemyInfo.Attack * (l_enemyAction[enemyPattern.Action6 - 1].Value / 100f) * (value2 / 100f));
                BtlHeader.Instance.SetParam(enemyActionDamage, true);
            }
            else if (g_type == 24) {

				// Graphic id 24 reshapes the roulette with the skill's first two effect values.
				GameObject.Find ("BtlRoulette").GetComponent<BtlRoulette> ().RouletteTransform(skillinfo.EffectValue1, skillinfo.EffectValue2);

            }

            State.SetState(StateEnum.ROULETTE);
        }
    }

    void SkillExit() {
		SklState = AttackState.EXIT;
    }

    public void SkillStateClear()
    {
        SklState = AttackState.NON;
    }

    void SpecialSkillEnter() {

        // The special skill uses no skill slot, so UseSkl becomes -1. Damage sums the six members'
        // attack, each scaled by that member's own condition slot 1, applies the random factor and
        // defence with a floor of 1, then multiplies by 5: a total of 3000, random 1.0 and defence
        // 500 give 12500.
        UseSkl = -1;

        SklState = AttackState.ENTER;

        skill.State.SetState(BtlSklManager.StateEnum.INIT);
        SaveManager.BtlData.EnemyUnitParameter enemy = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];
        int dmg = 0;
        for (int i = 0; i < 6; i++) {
            float my_attack = 1.0f + SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].cond.GetValue(1) / 100f;
            dmg += (int)(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.PlayerParam[i].Attack * my_attack);
        }

        dmg = (int)(dmg * UnityEngine.Random.Range(BtlDefine.RandamMin, BtlDefine.RandamMax));
        dmg = dmg - enemy.Defence;
        if (dmg <= 0) {
            dmg = 1;
        }
        DamegeSkill.Absorb = false;
        DamegeSkill.AbsorbDamage = 0;
		AttackValueRet = dmg * 5;
    }

    void SpecialSkillRun() {
       
        SklState = AttackState.RUN;
        // Like SkillRun, waits for the skill manager to go idle, then applies the damage and goes
        // to ROULETTE.
        if (skill.GetSklState == BtlSklManager.StateEnum.IDLE) {
			BtlSklCalc.Damage(ref SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].HitPoint, AttackValueRet);
            State.SetState( StateEnum.ROULETTE );
        }
    }

    void SpecialSkillExit() {
        SklState = AttackState.EXIT;
    }




}
