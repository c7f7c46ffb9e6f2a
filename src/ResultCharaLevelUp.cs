/*
 * Floats this sprite up 6 units while fading it out over one second, then destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class ResultCharaLevelUp : MonoBehaviour {

    private UISprite sprt;

    private IEnumerator PositionUp(float interval = 1.0f) {

        float time = 0;
        Vector3 bv = transform.localPosition;

        while (time <= interval)
        {
            // At time 0.5 of an interval of 1.0, val is 0.5, giving an offset of 3 and an alpha of
            // 0.5.
            float val = Mathf.Lerp(0, 1, time / interval);
            Vector3 v = new Vector3(0, 6 * val, 0);
            transform.localPosition = bv + v;
            sprt.alpha = 1 - val;
            time += Time.deltaTime;
            yield return 0;
        }

        Object.Destroy(this.gameObject);
    }

	void Start () {
        sprt = this.gameObject.GetComponent<UISprite>();
        StartCoroutine(PositionUp());
	}

	void Update () {
        
	}
}
