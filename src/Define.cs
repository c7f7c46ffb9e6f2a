/// <summary>
/// ルーレットなどで共通に使う定数。
/// </summary>
public class Define
{
	// 一周の角度
	public const int CIRCLE_ANGLE = 360;
}
