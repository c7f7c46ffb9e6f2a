using UnityEngine;
using QuestDefine;
using DownloadAssetsDefine;
using P31RestKit;
using SPParameter;
using SPSubtitleStatement;
using SaveDataDefine;

/// <summary>
/// This singleton has no members.
/// </summary>
public class MapDebugMenu : SingletonMonoBehaviour<MapDebugMenu> {
	
	
}
