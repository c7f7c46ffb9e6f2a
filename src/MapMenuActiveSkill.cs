/*
 * Skill button menu item that only declares its blink animation and skill-state flags.
 */
using UnityEngine;

//
// アクティブスキルボタン
//
public class MapMenuActiveSkill : MapMenuObject
{
	private MyAnime2D anime = null;				//点滅アニメ
	private bool fEnableSkill = false;			//スキルを装備しているキャラが居るか
	private bool fNowEnableUseSkill = false;		//スキルが使える状態か
}
