/*
 * Direction bit flags; getMoveDirect sets one horizontal and one vertical flag from the signs of
 * the difference between two points.
 */
using UnityEngine;

public struct MapUIMoveDirect
{
	public const short NONE  = 0;
	public const short UP    = 1;
	public const short LEFT  = 2;
	public const short DOWN  = 4;
	public const short RIGHT = 8;
	
	public static short getMoveDirect(Vector3 nowPos, Vector3 nextPos)
	{
		short ret = NONE;

		float xLen = nextPos.x - nowPos.x;
		float yLen = nextPos.y - nowPos.y;

		// From (0,0) to (-3,5) gives LEFT|UP = 3; an axis with no change adds nothing.
		if (xLen < 0)
		{
			ret |= LEFT;
		}
		else if (xLen > 0)
		{
			ret |= RIGHT;
		}

		if (yLen < 0)
		{
			ret |= DOWN;
		}
		else if (yLen > 0)
		{
			ret |= UP;
		}

		return ret;
	}
}
