/*
 * Map character that marks itself as enemy type in Awake.
 */
using UnityEngine;

/// <summary>
/// MapEnemyクラス
/// </summary>
public class MapEnemy : MapChara {
	
	void Awake() {
		charaType = MapDefine.CharactorType.Enemy;
	}
}
