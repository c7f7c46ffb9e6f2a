/*
 * Spawns the AdvObject prefab under UI Root/AdvPanel and drives its AdvEngine from Update. Create
 * must run before SetParam, because Create clears text and jump. Nothing happens until text is
 * non-empty. When the engine reports IsFinish, finishevent runs and the spawned object is
 * destroyed.
 */
using UnityEngine;

public class AdvCreate : MonoBehaviour {

	public delegate void FinishEvent();

	private bool sceneflg;
	private bool readflg;
	private AdvEngine Adv;

	private static FinishEvent ie;
	public FinishEvent finishevent = () => {return;};

	public string text = string.Empty;
	public string jump = string.Empty;

	public GameObject Create()
	{
		GameObject Obj = (GameObject)Instantiate(Resources.Load("Prefab/Adv/AdvObject"));
		Obj.transform.parent = GameObject.Find("UI Root/AdvPanel").transform;
		Obj.transform.localPosition = new Vector3(0,0,0);
		Obj.transform.localScale = new Vector3(1,1,1);
		Obj.name = "AdvObject";
		Adv = Obj.GetComponent<AdvEngine>();
		// Raises the engine's base depth from its default of 3; init and the texture and choice
		// code add their offsets to this value.
		Adv.DefaultDepth = 100;
		sceneflg = false;
		readflg = false;

		text = string.Empty;
		jump = string.Empty;

		return Obj;
	}

	public void SetParam( string text, string jump = "" )
	{
		this.text = text;
		this.jump = jump;
	}

	// Update is called once per frame
	void Update () {

		if( text == string.Empty || Adv == null )
		{
			return;
		}

		// The script is loaded and the optional jump applied only on the first frame that has text
		// set; after that readflg leaves each frame to AdvRun alone.
		if( readflg == false )
		{
			if( text != string.Empty )
			{
				Adv.init( text );
				if( jump != string.Empty )
				{
					Adv.Jump( jump );
				}

				readflg = true;
			}
			else
			{
				return;
			}
		}

		Adv.AdvRun();

		if (Adv.IsFinish) {

			finishevent();
			Destroy(Adv.gameObject);
		}
	}
}
