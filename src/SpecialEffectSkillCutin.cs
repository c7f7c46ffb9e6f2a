/*
 * Plays a skill cut-in banner as a phase machine that steps once per call. Two lines slide in from
 * opposite sides, then the character slides in while it and the background fade up, then the title
 * appears with a sound, and finally everything slides out and fades. A single instance is loaded
 * lazily from a prefab under the UI Root; delete or destruction clears the static reference, so
 * the next access reloads it. Timed phases add Time.deltaTime to waitTime and reset it to zero on
 * each transition.
 */
using UnityEngine;

public class SpecialEffectSkillCutin : SkillCutinEffect
{
	private static SpecialEffectSkillCutin instance = null;
	public static SpecialEffectSkillCutin Instance{
		get {
			if (instance == null){
				GameObject obj = MyUtils.loadResourcePrefab ("MapBtlCommon/SpecialEffectSkill/SpecialEffectSkillCutin", "Prefab");
				if (obj == null){
					return null;
				}
				obj.transform.parent = GameObject.Find("UI Root").transform;
				obj.transform.localScale = new Vector3(1,1,1);
				instance = obj.GetComponent<SpecialEffectSkillCutin>();
			}
			return instance;
		}
	}

	public static void delete(){
		if (instance != null){
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}
	}


	protected override void Awake(){
		base.Awake();
		goTitleEffect.SetActive(false);
	}

	void OnDestroy(){
		// The static reference is cleared only when the destroyed object is the cached one, so
		// destroying a stray duplicate does not drop the live instance.
		if (instance == this){
			instance = null;
		}
	}

	protected override void Initialize(){
		// The lines start far off-screen on opposite sides at full alpha. The character,
		// background and title start invisible so they can fade in later.
		goLineUp.transform.localPosition			= new Vector3(1000f, 50f, -2f);
		cLineUp.alpha								= 1f;
		goLineBottom.transform.localPosition		= new Vector3(-1000f, -180f, -2f);
		cLineBottom.alpha							= 1f;
		goLineUpEffect.transform.localPosition		= new Vector3(400f, 50f, -50f);
		goLineBottomEffect.transform.localPosition	= new Vector3(-400f, -180f, -50f);
		goLineUpEffect.SetActive(true);
		goLineBottomEffect.SetActive(true);

		goCharacter.transform.localPosition			= new Vector3(-808f, -440f, 0f);
		cCharacter.alpha							= 0f;
		cBackground.alpha							= 0f;
		cTitle.alpha								= 0f;
	}

	protected override void ProcPhase(){
		if (phase == PHASE_INIT){
			Initialize();
			phase = PHASE_LOAD_IMAGE;
			// The phase stays at PHASE_LOAD_IMAGE while the character image coroutine runs, and
			// this method has no branch for that phase.
			StartCoroutine (SetCharacterImage());
		}
		else if (phase == PHASE_LINE_IN_INIT){
			// iTween.MoveTo with an x value moves in world space, so the layout offsets are
			// multiplied by rootScale.
			iTween.MoveTo(goLineUp, iTween.Hash("x", (400f * this.rootScale), "time", LINE_IN_TIME));
			iTween.MoveTo(goLineBottom, iTween.Hash("x", (-400f * this.rootScale), "time", LINE_IN_TIME));
			iTween.MoveTo(goLineUpEffect, iTween.Hash("x", (-300f * this.rootScale), "time", EFFECT_TIME, "easetype", iTween.EaseType.linear));
			iTween.MoveTo(goLineBottomEffect, iTween.Hash("x", (300f * this.rootScale), "time", EFFECT_TIME, "easetype", iTween.EaseType.linear));
			waitTime = 0f;
			phase = PHASE_LINE_IN;
		}
		else if (phase == PHASE_LINE_IN){
			waitTime += Time.deltaTime;
			if (waitTime >= 0.1f){
				waitTime = 0;
				phase = PHASE_CHARA_IN_INIT;
			}
		}
		else if (phase == PHASE_CHARA_IN_INIT){
			iTween.MoveTo(goCharacter, iTween.Hash("x", (-160f * this.rootScale), "time", 0.3f));
			phase = PHASE_CHARA_IN;
		}
		else if (phase == PHASE_CHARA_IN){
			waitTime += Time.deltaTime;
			// Alpha ramps linearly with elapsed time; for example, 0.15 s into this 0.3 s phase
			// gives 0.5.
			float alpha = 1f * (waitTime / 0.3f);
			cCharacter.alpha = alpha;
			cBackground.alpha = alpha;

			if (waitTime >= 0.3f){
				waitTime = 0;
				phase = PHASE_TITLE_IN_INIT;
			}
		}
		else if (phase == PHASE_TITLE_IN_INIT){
			cTitle.alpha = 1;
			cTitleEffect.alpha = 1;
			// The sound is chosen by the numeric skillType: 1–12, 13–15, 0 and any other value
			// each map to a different effect.
			if ((int)skillType >= 1 && (int)skillType <= 12){
				SoundPlayer.playSoundSE(SoundDefine.SE.SE_JEITYO_MIKATA, true);
			}
			else if ((int)skillType >= 13 && (int)skillType <= 15){
				SoundPlayer.playSoundSE(SoundDefine.SE.SE_JEITYO_TEKI, true);
			}
			else if ((int)skillType == 0){
				SoundPlayer.playSoundSE(SoundDefine.SE.SE_COMMON_START, true);
			}
			else {
				SoundPlayer.playSoundSE(SoundDefine.SE.SE_JEITYO_G, true);
			}
			phase = PHASE_TITLE_IN;
		}
		else if (phase == PHASE_TITLE_IN){
			waitTime += Time.deltaTime;
			// The title glow fades from 1 to 0 over 0.5 s while the title itself stays at full
			// alpha.
			float alpha = 1f - 1f * (waitTime / 0.5f);
			cTitleEffect.alpha = alpha;

			if (waitTime >= 0.5f){
				waitTime = 0;
				phase = PHASE_WAIT;
			}
		}
		else if (phase == PHASE_WAIT){
			waitTime += Time.deltaTime;
			if (waitTime >= WAIT_TIME){
				waitTime = 0;
				phase = PHASE_OUT_INIT;
			}
		}
		else if (phase == PHASE_OUT_INIT){
			iTween.MoveTo(goLineUp, iTween.Hash("x", (-200f * this.rootScale), "time", 0.3f));
			iTween.MoveTo(goLineBottom, iTween.Hash("x", (200f * this.rootScale), "time", 0.3f));
			// The character starts leaving 0.1 s after the lines. The next phase then fades every
			// part out over 0.3 s before PHASE_END.
			iTween.MoveTo(goCharacter, iTween.Hash("x", (70f * this.rootScale), "time", 0.3f, "delay", 0.1f));
			phase = PHASE_OUT;
		}
		else if (phase == PHASE_OUT){
			waitTime += Time.deltaTime;
			float alpha = 1f - 1f * (waitTime / 0.3f);
			cLineUp.alpha = alpha;
			cLineBottom.alpha = alpha;
			cCharacter.alpha = alpha;
			cBackground.alpha = alpha;
			cTitle.alpha = alpha;

			if (waitTime >= 0.3f){
				waitTime = 0;
				phase = PHASE_END;
			}
		}
	}
}
