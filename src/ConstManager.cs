/* Constant
 */
public sealed class ConstManager
{
	/* フェードイン・アウト時間
	 */
	static public readonly float FADE_INOUT_SPD = 0.1f;
}
