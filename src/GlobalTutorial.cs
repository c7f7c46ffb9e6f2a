using UnityEngine;

/// <summary>
/// Statics persist across scene loads for the app's lifetime.
/// </summary>
public class GlobalTutorial {
	/// <summary>
	/// Tutorials.
	/// </summary>
	public static int Progress;
	public static bool IsTutorial = false; //現在チュートリアル中なのか
}
