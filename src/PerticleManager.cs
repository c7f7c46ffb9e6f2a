/*
 * Spawns a particle prefab loaded from Resources under prefab/ on each left click, parents it to
 * the object named PerticleCamera and destroys it two seconds later. PerticleStart clamps the
 * index into 0 to 5, so it always names one of the six entries.
 */
using UnityEngine;
using System.Collections;

public class PerticleManager : MonoBehaviour
{
    public int index;
    string[] perticlename = new string[] { "Flame" ,"Fire1","Sparkle Rising","Small explosion","Water Fountain","WaterFall"};

   IEnumerator Test(int index)
    {
        GameObject gobj = (GameObject)Instantiate(Resources.Load("prefab/"+perticlename[index]), new Vector3(0, 0, 0), Quaternion.identity);
        gobj.transform.parent = GameObject.Find("PerticleCamera").transform;
        yield return new WaitForSeconds(2.0f);
        Destroy(gobj);
    }

   public bool PerticleStart(int index)
   {
       if (index > 5)
       {
           index = 5;
       }
       if (index < 0)
       {
           index = 0;
       }
       StartCoroutine("Test", index);
       return true;
   }

   void Update()
   {
       if (Input.GetMouseButtonDown(0))
       {
           PerticleStart(index); 
       }
   }
}
