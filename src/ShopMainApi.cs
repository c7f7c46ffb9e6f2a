using UnityEngine;

///-----------------------------------------------------------------
///  Class : ShopMainApi
///-----------------------------------------------------------------
public class ShopMainApi : MonoBehaviour {



    /// <summary>
    /// ShopMainApi : This method can call only MonoBehavior.New
    /// </summary>
    public ShopMainApi() {

    }


    /// <summary>
    /// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
    /// </summary>
    void Start () {

    }

    
    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update () {

    }
}
