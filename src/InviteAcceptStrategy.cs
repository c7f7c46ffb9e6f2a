using Sugoroku.Api;
using Sugoroku.Api.Friend;
using UnityEngine;

/// <summary>
/// Handles the result of an invite acceptance request; the success handler has no body.
/// </summary>
public class InviteAcceptStrategy : MonoBehaviour, IInviteAcceptStrategy
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Execute(int result)
    {
    }

    public void Fail(ApiException apiException)
    {
        if (apiException.GetErrorCode() == 20106L)
        {
        }
    }
}
