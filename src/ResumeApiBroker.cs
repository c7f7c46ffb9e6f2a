/*
 * A broker for one server check: whether an instance code may be resumed. One shared instance is
 * created on demand on its own GameObject. RequestCheckInstance clears fArrowInstanceCode, sends
 * the code through ExApiBroker.Request and starts OnConnect. ResponseCheckInstance then sets the
 * flag from the allow_resume field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResumeApiBroker : ExApiBroker
{
    private const string PATH_STAGE_MWORLD = "stage/checkinstance";

    private static ResumeApiBroker instance = null;

    /**インスタンスコードが有効**/
    public bool fArrowInstanceCode { get; private set; }

    /**強制的にインスタンスコードを有効化**/
    public void forcedEnableInstanceCode()
    {
        fArrowInstanceCode = true;
    }

    /**
     * Instance.
     */
    public static ResumeApiBroker Instance
    {
        get
        {
            return createInstance();
        }
    }

    /**
     * create.
     */
    public static ResumeApiBroker createInstance()
    {
        if (instance == null)
        {
            // The broker builds its own host GameObject, so no scene object has to exist
            // beforehand.
            instance = new GameObject() { name = "ResumeApiBroker" }.AddComponent<ResumeApiBroker>();
        }
        return instance;
    }

    /**
     * delete.
     */
    public static void deleteInstance()
    {
        if (instance != null)
        {
            instance.stopConnection();
            Object.DestroyObject(instance.gameObject);
            // Clearing the static reference makes the next Instance access create a fresh object.
            instance = null;
        }
    }

    //--------------------------------------
    // 実行用.
    //--------------------------------------
    /**
     * 実行用.
     */
    protected override void execConnection()
    {
    }

    /**
     * 再開チェック
     */
    public void RequestCheckInstance(string instanceCode, long[] cancelRetryErrorCode = null)
    {
        // Resetting first means a failed request or a null result leaves the flag false.
        fArrowInstanceCode = false;

        Request(PATH_STAGE_MWORLD, "instance_code", instanceCode, ResponseCheckInstance, cancelRetryErrorCode);

        // It is started by name so that stopConnection's StopCoroutine("OnConnect") can stop it.
        StartCoroutine("OnConnect");
    }

    /**
     * 再開チェックの応答.
     */
    protected void ResponseCheckInstance(object result)
    {
        if (result == null)
        {
            return;
        }

        IDictionary jsonDictionary = (IDictionary)result;
        DictionaryConverter dic = new DictionaryConverter(jsonDictionary);
        // Any non-zero allow_resume value allows resuming. A missing key falls back to 0, which
        // reads as false.
        fArrowInstanceCode = (dic.convertInt("allow_resume", 0) != 0);

        // データを初期化.
        dic.initialize();
        dic = null;
    }
}
