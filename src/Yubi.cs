/*
 * Moves the object along a Bezier curve built from its starting local position, one step per Run
 * call, and reports when a pass finishes.
 */
using UnityEngine;

public class Yubi : MonoBehaviour 
{
    Bezier myBezier;
    const float SPD = 0.05f;
    float t;

    bool IsMove { get; set; }
	void Start () 
    {
        IsMove = true;
        // The other curve points are fixed offsets from the start; for example, the last lies 170
        // left of it and 72 below.
        Vector3 ANCHOR1 = new Vector3(transform.localPosition.x - 32, transform.localPosition.y - 42, transform.localPosition.z);
        Vector3 ANCHOR2= new Vector3(transform.localPosition.x - 42, transform.localPosition.y - 122, transform.localPosition.z);
        Vector3 u_CPOINT2 = new Vector3(transform.localPosition.x - 170, transform.localPosition.y - 72, transform.localPosition.z);
        myBezier = new Bezier(
            transform.localPosition,
            ANCHOR1,
            ANCHOR2,
            u_CPOINT2
            );    
	}

    public bool Run()
    {
        if (!IsMove) return false;
        var pos = myBezier.GetPointAtTime(t);

        transform.localPosition = pos;

        // t advances 0.05 per call, so a pass takes about twenty calls. Once t passes 1 it resets
        // to 0, and the next pass restarts from the curve's beginning.
        t += SPD;

        if (t > 1)
        {
            
            t = 0;

            return true;
        }
        return false;
    }
	
	
}
