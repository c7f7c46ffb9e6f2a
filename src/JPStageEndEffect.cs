/*
 * Plays a door-closing transition. Two door halves start swung open at ±90° yaw and rotate shut
 * over 1.5 s, then a light texture fades in over 1.5 s. Start calls Play itself, so the sequence
 * begins on the first Update after creation. ProcPhase advances one phase string per frame, and
 * callers watch GetPhase for "end".
 */
using UnityEngine;

public class JPStageEndEffect : MonoBehaviour
{
	public const string PHASE_INIT = "init";

	public const string PHASE_DOOR_CLOSE_INIT = "door_close_init";

	public const string PHASE_DOOR_CLOSE = "door_close";

	public const string PHASE_LIGHT_OUT_INIT = "light_out_init";

	public const string PHASE_LIGHT_OUT = "light_out";

	public const string PHASE_END = "end";

	private const float DOOR_CLOSE_TIME = 1.5f;

	private const float LIGHT_OUT_TIME = 1.5f;

	private GameObject goLeft;

	private GameObject goRight;

	private GameObject goLight;

	private Material cLight;

	private string phase;

	private float waitTime;

	private void Awake()
	{
		// Places the effect in front of the UI by an offset scaled by UI Root's x scale.
		float x = GameObject.Find("UI Root").transform.localScale.x;
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, -50f * x);
		goLeft = base.gameObject.transform.Find("Door/Left").gameObject;
		goLeft.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		goRight = base.gameObject.transform.Find("Door/Right").gameObject;
		goRight.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		goLight = base.gameObject.transform.Find("Door/Light").gameObject;
		// Keeps the renderer's material so the light_out phase can change its alpha each frame.
		cLight = goLight.transform.Find("Texture").gameObject.renderer.material;
		goLight.SetActive(false);
		phase = "end";
	}

	private void Start()
	{
		Play();
	}

	private void Update()
	{
		ProcPhase();
	}

	public static JPStageEndEffect createInstance()
	{
		GameObject gameObject = MyUtils.loadResourcePrefab("Map/EffBonus/JPStageEndEffect", "Prefab");
		if (gameObject == null)
		{
			return null;
		}
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		return gameObject.GetComponent<JPStageEndEffect>();
	}

	public string GetPhase()
	{
		return phase;
	}

	public void Play()
	{
		phase = "init";
	}

	private void ProcPhase()
	{
		if (phase == "init")
		{
			waitTime = 0f;
			phase = "door_close_init";
		}
		else if (phase == "door_close_init")
		{
			goLeft.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			goRight.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
			waitTime = 0f;
			phase = "door_close";
		}
		else if (phase == "door_close")
		{
			waitTime += Time.deltaTime;
			// The yaw falls linearly from 90 to 0 and is mirrored for the right door. For example,
			// at 0.75 s both doors are at ±45°. These are world rotations, not local ones.
			float num = 90f - 90f * (waitTime / DOOR_CLOSE_TIME);
			goLeft.transform.rotation = Quaternion.Euler(0f, num, 0f);
			goRight.transform.rotation = Quaternion.Euler(0f, 0f - num, 0f);
			if (DOOR_CLOSE_TIME <= waitTime)
			{
				phase = "light_out_init";
			}
		}
		else if (phase == "light_out_init")
		{
			goLight.SetActive(true);
			Color color = cLight.color;
			color.a = 0f;
			cLight.color = color;
			waitTime = 0f;
			phase = "light_out";
		}
		else if (phase == "light_out")
		{
			waitTime += Time.deltaTime;
			// Alpha rises linearly from 0 to 1 over LIGHT_OUT_TIME. For example, at 0.75 s it is
			// 0.5.
			float a = waitTime / LIGHT_OUT_TIME;
			Color color2 = cLight.color;
			color2.a = a;
			cLight.color = color2;
			if (LIGHT_OUT_TIME <= waitTime)
			{
				phase = "end";
			}
		}
	}
}
