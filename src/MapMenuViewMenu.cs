/*
 * A menu button whose touch stays off whenever the tutorial manager reports fTutorial.
 */
using UnityEngine;

public class MapMenuViewMenu : MapMenuButton {

	public override void setEnableTouch(bool flag) {
		// チュートリアル中はタッチを許可しない
		if(MapTutorialManager.instance.fTutorial) {
			flag = false;
		}

		base.setEnableTouch(flag);
	}
}
