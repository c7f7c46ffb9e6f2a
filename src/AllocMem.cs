/*
 * Draws a small on-screen box with the managed heap size against the device's memory and,
 * optionally, the frame rate. It draws in play mode, or in the editor when showInEditor is set,
 * and extra instances destroy themselves so only the singleton draws.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// メモリ使用状況をGUIに表示するためのもの
/// </summary>
[ExecuteInEditMode]
public class AllocMem : SingletonMonoBehaviour<AllocMem>
{
	public bool show = true;
	public bool showFPS;
	public bool showInEditor;
	
	private int allocMem;
	
	public void Awake()
	{
		if( this != SingletonMonoBehaviour<AllocMem>.Instance )
		{
			Destroy(this.gameObject);
			return;
		}
	}
	
	//! 初期化
	public void Start()
	{
	}
	
	public void OnGUI()
	{
		if( !show || (!Application.isPlaying && !showInEditor) )
		{
			return;
		}
		
		allocMem = (int)System.GC.GetTotalMemory(false);
		StringBuilder sb = new StringBuilder();
		sb.Append("use : ");
		// Converts bytes to megabytes with one decimal: 52,428,800 bytes gives 50.0.
		sb.Append(((allocMem / 1024.0f) / 1024.0f).ToString("f1"));
		sb.Append("MB / ");
		sb.Append(SystemInfo.systemMemorySize + " MB");
		if(showFPS){
			sb.Append("\n" + (1f/Time.deltaTime).ToString("0.0") + " fps");
		}
		GUI.Box(new Rect(5, 5, 200, 16 + (showFPS ? 16 : 0)), string.Empty);
		GUI.Label(new Rect(10, 5, 200, 100), sb.ToString());
	}
}
