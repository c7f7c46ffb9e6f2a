/// <summary>
/// Gives the map graphics prefab folder and Anchor codes whose high nibble picks left, center or
/// right and low nibble bottom, center or top.
/// </summary>
public class GraphicsDefine
{
	//配置場所のフォルダパス
	//Resources/Prefab/Map/Graphics
	public const string PREFAB_PATH = "Prefab/Map/Graphics";
	
	public enum Anchor : byte
	{
		None	= 255,
		
		BottomLeft		= 0,
		CenterLeft		= 1,
		TopLeft		= 2,
		
		BottomCenter	= 16,
		Center			= 17,
		TopCenter		= 18,
		
		BottomRight		= 32,
		CenterRight		= 33,
		TopRight		= 34
	}
	
	
	
	
	
}
