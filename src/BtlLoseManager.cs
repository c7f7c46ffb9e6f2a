/*
 * Declares the states of the defeat sequence and a state machine that uses them. Awake and Update
 * are empty, so no state is registered or advanced here.
 */
using UnityEngine;

public class BtlLoseManager : MonoBehaviour
{
	//=================================================
	// 定義
	//=================================================
	private enum StateEnum
	{
		INIT,
		GLAYIN,
		LOSEANIM,
		GLAYOUT,
		TRANSIT,
	}
	
	//=================================================
	// メンバー変数
	//=================================================
	private StateMachine<StateEnum> State = new StateMachine<StateEnum>();
	
	//=================================================
	// 監視関数
	//=================================================
	void Awake()
	{
	}
	
	void Update ()
	{
	}
}
