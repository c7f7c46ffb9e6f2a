/*
 * Wraps a ParticleSystem on the same GameObject so it can be switched on and off cleanly and can
 * destroy itself once finished. Awake caches the system and transform, puts the renderer on the
 * configured sorting layer and starts the effect through setActive. setActive clears live
 * particles, toggles emission and the GameObject, and records the state so that repeated calls
 * with the same flag do nothing.
 */
using UnityEngine;

/// <summary>
/// パーティクル用
/// </summary>
public class MyParticle : MonoBehaviour
{
    public ParticleSystem pSystem{
        get;
        private set;
    }
    public Transform pTrans{
        get;
        private set;
    }

    // 終了したら自身を削除
    public bool fSelfDestroy = false;
    private bool fActive = false;
    /// <summary>
    /// Read once during Awake, so changing it later has no effect on the renderer.
    /// </summary>
    public string renderLayerName = "Particle";

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        initialize();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Runs only while the GameObject is active, so an effect switched off with
        // setActive(false) is not destroyed here.
        if (fSelfDestroy == true && !this.pSystem.IsAlive())
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 初期化呼び出し
    /// </summary>
    public void initialize()
    {
        // Once a system has been found, later calls return here; without a ParticleSystem
        // component the setup runs again on each call.
        if (pSystem != null) return;

        pSystem = this.gameObject.GetComponent<ParticleSystem>();
        pTrans = this.gameObject.transform;
        if (pSystem != null)
        {
            if (pSystem.renderer != null)
            {
                pSystem.renderer.sortingLayerName = renderLayerName;
            }
        }
        // fActive is forced false so that the setActive(true) call below is not skipped by its
        // same-state check.
        fActive = false;
        setActive( true );
    }

    /// <summary>
    /// アクティブオンオフ
    /// </summary>
    /// <param name="flag"></param>
    public void setActive(bool flag)
    {
        if (pSystem == null) return;
        if (fActive == flag) return;

        // Live particles are made transparent and given zero lifetime so that both on and off
        // switches start from an empty system.
        if (pSystem.particleCount > 0)
        {
            int aliveNum = pSystem.particleCount;
            ParticleSystem.Particle[] pList = new ParticleSystem.Particle[aliveNum];
            pSystem.GetParticles(pList);
            for (int i = 0; i < aliveNum; ++i)
            {
                Color32 col = pList[i].color;
                col.a = 0;
                pList[i].color = col;
                pList[i].lifetime = 0.0f;
                pList[i].startLifetime = 0.0f;
            }
            pSystem.SetParticles(pList, aliveNum);
        }
        pSystem.enableEmission = flag;
        // Playback time is reset along with emission so a reactivated effect restarts from the
        // beginning.
        pSystem.time = 0f;

        this.gameObject.SetActive(flag);

        fActive = flag;
    }


    public void setScale(float scale )
    {
        if (pSystem == null)
            return;

        // The factor compounds: two calls with 2 give four times the original start size.
        pSystem.startSize *= scale;
    }
}
