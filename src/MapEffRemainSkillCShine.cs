/*
 * Flies one shine sprite along a Bezier curve from where it sits toward the target transform, then
 * destroys it. Nothing moves until play is invoked by name from a MapEffRemainSkillC callback
 * after setTarget. Update then advances the curve time from 0 to 1 at a random rate and removes
 * the object the frame after it reaches 1.
 */
using System;
using UnityEngine;

public class MapEffRemainSkillCShine : MonoBehaviour
{
	private Transform gObjTrans;

	private Bezier moveVezier;

	private float time;

	private float timeRate = 1f;

	private Transform targetTrans;

	private void Awake()
	{
		this.gObjTrans = base.gameObject.transform;
		this.moveVezier = null;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (this.moveVezier == null)
		{
			return;
		}
		if (this.time >= 1f)
		{
			this.moveVezier = null;
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		this.time += Time.deltaTime * this.timeRate;
		if (this.time >= 1f)
		{
			this.time = 1f;
		}
		this.gObjTrans.localPosition = this.moveVezier.GetPointAtTime(this.time);
	}

	public void setTarget(Transform target)
	{
		this.targetTrans = target;
	}

	private void play()
	{
		if (this.moveVezier != null)
		{
			return;
		}
		Transform transform = this.gObjTrans.parent;
		float d = 1f / transform.localScale.x;
		Vector3 vector = new Vector3(0f, 0f, 0f);
		if (this.targetTrans != null)
		{
			// Sums local positions up the parent chain until reaching the target. Negated and
			// divided by the parent's x scale, the sum becomes the curve's end point in the
			// parent's local space. With no target set, the end point is the parent's origin.
			while (!(transform == null) && !transform.Equals(this.targetTrans))
			{
				if (!(transform == null))
				{
					vector += transform.localPosition;
					transform = transform.parent;
					continue;
				}
				break;
			}
		}
		vector = -vector * d;
		Vector3 vector2;
		// The side control point goes 100 to the side opposite the end point, which gives the
		// curve its sideways arc.
		if (vector.x < 0f)
		{
			vector2 = new Vector3(100f, vector.y * 0.9f, 0f);
		}
		else
		{
			vector2 = new Vector3(-100f, vector.y * 0.9f, 0f);
		}
		Vector3 p = vector2;
		p.y = vector.y * 0.3f;
		this.moveVezier = new Bezier(this.gObjTrans.localPosition, vector2, p, vector);
		this.time = 0f; 
		// A rate of 1.5 to 2.5 per second makes each flight last about 0.4 to 0.67 seconds.
		this.timeRate = UnityEngine.Random.Range(1.5f, 2.5f);
	}
}
