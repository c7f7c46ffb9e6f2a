/*
 * Handles a successful new-user registration by logging the user id and passing it as text to the
 * NoahHandler on the "Noah" object, if that object exists. It then starts a coroutine that loads
 * the "tutorial.txt" scenario with "EnterProceed" as the second argument.
 */
using Sugoroku.Api;
using Sugoroku.Api.Registration;
using UnityEngine;
using System.Collections;

public class SampleRegistrationNewUser : MonoBehaviour, IRegistrationNewUserStrategy
{
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
    
    private IEnumerator DoPlay()
    {
        // InstSystemでシナリオ読み込み
        InstSystem.Load("tutorial.txt", "EnterProceed");
        yield return null;
    }
    
    public void Execute(int userId)
    {
        Debug.Log("userId = " + userId);
        
        if (GameObject.Find("Noah"))
        {
            NoahHandler Comp = GameObject.Find("Noah").GetComponent<NoahHandler>();
            Comp.SetUserId(userId.ToString());
        }
        
        StartCoroutine(DoPlay());
    }
}
