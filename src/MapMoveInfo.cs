/*
 * Holds the data for one move: path positions with byte counts, step directions, a mass count, the
 * stopping mass, the ids of masses passed and the directions allowed from there.
 */
using UnityEngine;

public class MapMoveInfo
{
	public Vector3[] movePath;
	public byte[] movePathCount;
	public MapDefine.MoveDirect[] moveDirect;
	public int moveMassCount;
	public MapMassStatus	stopMass{ get; set; }
	public int[]	movedMassIds;
	public MapDefine.MoveDirect[] enableMoveMassDirect;

	public void	cleanUp(){
		movePath = null;
		movePathCount = null;
		moveDirect = null;
		moveMassCount = 0;
		stopMass = null;
		movedMassIds = null;
		enableMoveMassDirect = null;
	}
	public void copy( MapMoveInfo src ){
		// Clearing first means a null src leaves every field reset.
		cleanUp();

		if( src == null ){
			return;
		}

		// Arrays and stopMass are assigned by reference, so this object and src share them and
		// element edits show in both.
		movePath = src.movePath;
		movePathCount = src.movePathCount;
		moveDirect = src.moveDirect;
		moveMassCount = src.moveMassCount;
		stopMass = src.stopMass;
		movedMassIds = src.movedMassIds;
		enableMoveMassDirect = src.enableMoveMassDirect;
	}
}
