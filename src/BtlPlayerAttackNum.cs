/*
 * Shows one damage number that pulses in scale for 0.4 seconds from Start, waits briefly and then
 * destroys its own object. Init writes the number, SetColor sets the label color, and SetWeak
 * picks the pulse style from kind affinity, which the coroutine reads on every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BtlPlayerAttackNum : MonoBehaviour {

	private const int MAX_DAMAGE = int.MaxValue;
	private int ret = 0;
    private float dx;

	// Use this for initialization
	void Start () {
		StartCoroutine(Run(0.4f));
	}

	void Update () {
	}

	private List<GameObject> Obj = new List<GameObject>();

	public void Init(int Num) {
		// int.MaxValue or more is never written, so the label keeps its previous text.
		if (Num >= MAX_DAMAGE) {
			return;
		}

		gameObject.GetComponent<UILabel>().text = Num.ToString();
	}
    private int weak = 0;
    IEnumerator Run(float interval = 1) {
        float time = 0;

        while (time <= interval)
        {
            int val = (int)Mathf.Lerp(0f, 180f,time / interval);
            float basescale;
            float scale;

            // Weak hits (affinity above 100) pulse around a base of 3 with double the sine and
            // linger 0.45 s. Resisted hits (below 100) stay at 1, and neutral hits pulse around 2.
            if (weak > 0)
            {
                basescale = 3f;
                scale = SingletonMonoBehaviour<Util>.Instance.sin(val) * 2f;
            }
            else if (weak < 0)
            {
                basescale = 1f;
                scale = 0f;
            }
            else
            {
                basescale = 2f;
                scale = SingletonMonoBehaviour<Util>.Instance.sin(val) * 1f;
            }

            transform.localScale = new Vector3(basescale + scale, basescale + scale, basescale + scale);
            time += Time.deltaTime;
            yield return 0;
        }

        if (weak > 0)
        {
            yield return new WaitForSeconds(0.45f);
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
        }

        Destroy(gameObject);
    }

	public void SetColor (Color color) {
		gameObject.GetComponent<UILabel> ().color = color;
	}

    public void SetWeak(byte my,byte en)
    {
        int percent = CardConst.KindPercent(my, en);
        // Exactly 100 leaves weak at 0, which selects the neutral style.
        if (percent > 100) {
            weak = 1;
        }else if(percent < 100)
        {
            weak = -1;
        }

    }

}
