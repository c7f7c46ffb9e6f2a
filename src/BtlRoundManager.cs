/*
 * Plays the transition from one boss to the next. Init spawns the round effect under Enemy and
 * resets the step, and Run is then called repeatedly until it returns true. Run fades the enemy
 * sprite out while the light particles play, then advances EnemyIndex in the saved battle data. It
 * swaps in the next enemy's card, name and element icon, resets the footer attacks, saves, and
 * fades the sprite back in. The last step destroys the effect and resets the step, so Init must
 * run again before the next round.
 */
using UnityEngine;

public class BtlRoundManager : MonoBehaviour {

	private GameObject RoundEffect;
	private ParticleSystem HIKARI2;
	private ParticleSystem HIKARI2Sub;
	private SpriteRenderer EnemyImg;
	/// <summary>
	/// Element sprite names are looked up by an enemy's Kind minus one, so Kind must lie between 1
	/// and 5.
	/// </summary>
	public static string[] kindname = {"boss_el_f", "boss_el_w", "boss_el_t", "boss_el_l", "boss_el_d"};

	public void Init() {
		RoundEffect = (GameObject)Instantiate(Resources.Load("prefab/btl/Effect/ROUND"));
		RoundEffect.transform.parent = GameObject.Find("Enemy").transform;
		RoundEffect.transform.localScale = new Vector3(1.0f,1.0f,1.0f); 
		RoundEffect.transform.localPosition = new Vector3(0,180,0);

		HIKARI2 = RoundEffect.transform.FindChild("Light").GetComponent<ParticleSystem>();
		HIKARI2Sub = RoundEffect.transform.FindChild("Star").GetComponent<ParticleSystem>();
		EnemyImg = GameObject.Find("EnemyImg").GetComponent<SpriteRenderer>();

		step = 0;
	}

	int step;
	public bool Run() {
		switch(step){
		case 0:
			int cnt = 0;
			if(!HIKARI2.isPlaying){
				cnt++;
			}
			EnemyImg.color = new Color(1,1,1,EnemyImg.color.a-0.1f);
			if(EnemyImg.color.a <= 0.0f){
				EnemyImg.color = new Color(1,1,1,0.0f);
				cnt++;
			}
			// Step 0 ends only when the light particles have stopped and the alpha has reached
			// zero; at 0.1 per call from full alpha, the fade alone takes about ten calls.
			if(cnt>=2){
				HIKARI2Sub.Play();
				step++;
			}
			break;
		case 1:
			//次の敵に変更
			SpecialEffectSkillManager.Instance.setSpecialEffectCutinStatus( Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SPECIAL_BATTLE, 14, true );

			SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.AttackMissNo=-1;
			// EnemyIndex is advanced before the lookups below, so all of them read the next enemy,
			// and the new index must stay below EnemyParam's length.
			SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex++;
			GameObject.Find("BtlManager").GetComponent<BtlManager>().ChangeEnemy(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].CardId);
			GameObject.Find("EnemyName").GetComponent<UILabel>().text = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Name;
			GameObject.Find("BarElement").GetComponent<UISprite>().spriteName = kindname[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].Kind-1];
			GameObject.Find("BtlManager").GetComponent<BtlInit>().SetEnemy(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex);
            for (int i = 0; i < 6; ++i)
			    GameObject.Find("BtlManager").GetComponent<BtlManager>().UpdateFooterAttack(i,true);
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsBtl = true;
			// The new index and the IsBtl flag are written to the save file right after the
			// switch.
			SingletonMonoBehaviour<SaveManager>.Instance.Write(SaveManager.saveFileName);
			step++;
			break;
		case 2:
			int cnt2 = 0;
			if(!HIKARI2Sub.isPlaying){
				cnt2++;
			}
			EnemyImg.color = new Color(1,1,1,EnemyImg.color.a+0.1f);
			if(EnemyImg.color.a >= 1.0f){
				EnemyImg.color = new Color(1,1,1,1);
				cnt2++;
			}
			// The fade-in mirrors step 0: it waits for the star particles to stop and for the
			// alpha to reach 1.
			if(cnt2>=2){
				step++;
			}
			break;
		default:
			// The effect is destroyed here, so RoundEffect is invalid until Init creates a new
			// one.
			Destroy(RoundEffect);
			step = 0;
			return true;
		}
		return false;
	}
}
