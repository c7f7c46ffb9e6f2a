/// <summary>
/// ルーレットやマップ演出で共通に使う定数。
/// </summary>
public class Define
{
	// 一周の角度
	public const int CIRCLE_ANGLE = 360;

	// MapColor でその色成分を変えない値
	public const float IGNORE_COLOR_VALUE = -1f;
}
