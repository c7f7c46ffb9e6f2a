/*
 * Creates one soul particle that flies once along a Bezier path and then destroys itself. Awake
 * picks a random launch angle and samples a simple projectile curve at t 0.8 and 1 to build the
 * path. Start tweens a 0→1 value over 1.5 s with easeInQuart, OnUpdateTween moves the particle
 * along the path, and OnFinishTween destroys it.
 */
using UnityEngine;

public class SoulParticle : MonoBehaviour
{
	private Bezier path;

	private float velocity;

	private float force;

	private float angle;

	private float waitTime;

	private Vector3 startPos = new Vector3(0f, -200f, 0f);

	private void Awake()
	{
		velocity = -450f;
		force = 450f;
		// The angle is -45° plus a random 0–220°, converted to radians. For example, Random.value
		// 0.5 gives 65°.
		float f = Random.value * 2200f / 10f;
		angle = (-45f + f) / 180f * Mathf.PI;
		Vector3 p = startPos;
		Vector3 position = GetPosition(0.8f);
		Vector3 p2 = GetPosition(1f);
		// A fixed point is passed to Bezier along with the start point and the two sampled
		// positions.
		Vector3 c = new Vector3(260f, 460f, 0f);
		path = new Bezier(p, position, p2, c);
		base.gameObject.transform.localPosition = startPos;
		waitTime = 0f;
	}

	private void Start()
	{
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1.5f, "easetype", iTween.EaseType.easeInQuart, "onupdate", "OnUpdateTween", "oncomplete", "OnFinishTween"));
	}

	private void Update()
	{
	}

	public static SoulParticle createInstance(GameObject parent)
	{
		GameObject gameObject = MyUtils.loadResourcePrefab("Map/EffBonus/SoulParticle", "Prefab");
		if (gameObject == null)
		{
			return null;
		}
		gameObject.transform.parent = parent.transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		return gameObject.GetComponent<SoulParticle>();
	}

	private void OnUpdateTween(float value)
	{
		base.gameObject.transform.localPosition = path.GetPointAtTime(value / 1f);
	}

	private void OnFinishTween()
	{
		Object.Destroy(base.gameObject);
	}

	private Vector3 GetPosition(float time)
	{
		// x is the launch speed times time, shifted by -200. y is the launch speed times time,
		// minus a 0.5·force·t² drop. startPos is then added. For example, at angle 0 and t = 1
		// this gives (-650, -425, 0).
		float x = velocity * Mathf.Cos(angle) * time - 200f;
		float y = velocity * Mathf.Sin(angle) * time - force * 0.5f * time * time;
		return new Vector3(x, y, 0f) + startPos;
	}
}
