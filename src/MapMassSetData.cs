/*
 * Decodes one packed int per map mass: the low 16 bits give the mass kind id, bits 16 to 19 the
 * directions allowed moving forward and bits 20 to 23 those allowed moving back, using the UP,
 * LEFT, DOWN and RIGHT bits 1, 2, 4 and 8. Static helpers test, reverse and list such bits, and
 * the instance methods apply them to the stored forward or back set. createInstance checks the
 * kind against MapMassMasterDataTable.DATA_MAX, so the master table must be loaded before masses
 * are created.
 */
using System.Collections.Generic;

public class MapMassSetData {

	public const byte	MOVE_DIRECT_BIT_UP		= 1;
	public const byte	MOVE_DIRECT_BIT_LEFT	= 2;
	public const byte	MOVE_DIRECT_BIT_DOWN	= 4;
	public const byte	MOVE_DIRECT_BIT_RIGHT	= 8;

	/// <summary>
	/// Example: 0x00210003 gives kind 3, forward bits 1 (up) and back bits 2 (left).
	/// </summary>
	public const int	MASS_DATA_KIND_MASK				= 0x0000ffff;
	public const int	MASS_DATA_DIRECT_FORWORD_MASK	= 0x000f0000;
	public const int	MASS_DATA_DIRECT_BACK_MASK		= 0x00f00000;
	
	public const int	MASS_DATA_DIRECT_FORWORD_SHIFT	= 16;
	public const int	MASS_DATA_DIRECT_BACK_SHIFT		= 20;

	public MapMassSetData(int massDataBit,int _toGoalMassCount) {
		initialize(massDataBit,_toGoalMassCount,-1);
	}

	public MapMassSetData(int massDataBit,int _toGoalMassCount,int _trapMassKindId) {
		initialize(massDataBit,_toGoalMassCount,_trapMassKindId);
	}

	public short	massKindId { get; private set; }
	public short	trapMassKindId { get; private set; }
	public int		toGoalMassCount{ get; private set; }

	private byte	enableForwordDirectBit;
	private byte	enableBackDirectBit;

	private void initialize(int massDataBit,int _toGoalMassCount,int _trapMassKindId) {
		// The short cast makes kinds 0x8000 to 0xffff negative, which createInstance rejects.
		massKindId				= (short)(massDataBit & MASS_DATA_KIND_MASK);
		enableForwordDirectBit	= (byte)(((massDataBit & MASS_DATA_DIRECT_FORWORD_MASK) >> MASS_DATA_DIRECT_FORWORD_SHIFT) & 0xff);
		enableBackDirectBit		= (byte)(((massDataBit & MASS_DATA_DIRECT_BACK_MASK) >> MASS_DATA_DIRECT_BACK_SHIFT) & 0xff);

		toGoalMassCount			= _toGoalMassCount;
		trapMassKindId			= (short)_trapMassKindId;
	}

	/// <summary>
	/// Checks up, left, down and right in that order and reverses only the first set bit, so 3 (up
	/// and left) gives DOWN; no set bit gives 0.
	/// </summary>
	public static byte getReverceMoveDirectBit(byte bit) {

		if( (bit & MOVE_DIRECT_BIT_UP) != 0 ) {
			return MOVE_DIRECT_BIT_DOWN;
		} else if( (bit & MOVE_DIRECT_BIT_LEFT) != 0 ) {
			return MOVE_DIRECT_BIT_RIGHT;
		} else if( (bit & MOVE_DIRECT_BIT_DOWN) != 0 ) {
			return MOVE_DIRECT_BIT_UP;
		} else if( (bit & MOVE_DIRECT_BIT_RIGHT) != 0 ) {
			return MOVE_DIRECT_BIT_LEFT;
		}

		return 0;
	}

	public static bool isEnableMove(byte check_bit,byte direct_bit) {
		if( (check_bit & direct_bit) == 0 ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns null rather than an empty list when no bit is set; otherwise directions come in up,
	/// left, down, right order.
	/// </summary>
	public static List<MapDefine.MoveDirect> getEnableMoveDirect(byte direct_bit) {

		if( direct_bit == 0 ) {
			return null;
		}
		List<MapDefine.MoveDirect> enable = new List<MapDefine.MoveDirect>();
		if( isEnableMove(MOVE_DIRECT_BIT_UP,direct_bit) ) {
			enable.Add(MapDefine.MoveDirect.Up);
		}
		if( isEnableMove(MOVE_DIRECT_BIT_LEFT,direct_bit) ) {
			enable.Add(MapDefine.MoveDirect.Left);
		}
		if( isEnableMove(MOVE_DIRECT_BIT_DOWN,direct_bit) ) {
			enable.Add(MapDefine.MoveDirect.Down);
		}
		if( isEnableMove(MOVE_DIRECT_BIT_RIGHT,direct_bit) ) {
			enable.Add(MapDefine.MoveDirect.Right);
		}

		return enable;
	}

	public bool isEnableForwordMove(byte bit) {
		return isEnableMove(bit, enableForwordDirectBit);
	}
	public List<MapDefine.MoveDirect> getEnableForwordMoveDirect() {
		return getEnableMoveDirect(enableForwordDirectBit);
	}
	public bool isEnableBackMove(byte bit) {
		return isEnableMove(bit, enableBackDirectBit);
	}
	public List<MapDefine.MoveDirect> getEnableBackMoveDirect() {
		return getEnableMoveDirect(enableBackDirectBit);
	}

	public void setMassKindId(int _id) {
		massKindId = (short)_id;
	}
	public void setTrapMassKindId(int _id) {
		trapMassKindId = (short)_id;
	}

	/// <summary>
	/// Returns null for kinds below 0 or at least DATA_MAX; before the master table has been loaded
	/// DATA_MAX is 0, so every mass is rejected.
	/// </summary>
	public static MapMassSetData createInstance(int massDataBit,int _toGoalMassCount,int _trapMassKindId = -1) {

		int kindId = (short)(massDataBit & MASS_DATA_KIND_MASK);
		if( kindId < 0 ) {
			return null;
		}
		if( MapMassMasterDataTable.DATA_MAX <= kindId ) {
			return null;
		}

		return new MapMassSetData(massDataBit,_toGoalMassCount,_trapMassKindId);
	}
}
