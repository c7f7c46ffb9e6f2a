/*
 * A roulette start/stop button driven by a RouletteAction. Each frame, Update moves a five-state
 * machine using the action's enable, rotation, swipe and skip queries, then runs the blink
 * animation. A release while the button is pressed and hovered starts the rotation or skips it.
 * changeStatus picks the texture cell and starts or stops blinking, and blinking also toggles the
 * button's local active flag.
 */
using UnityEngine;

public class RouletteButton : RouletteTouchEvent
{
	public enum RBStatus
	{
		None = -1,
		StartEnable = 0,
		StartUnEnable = 1,
		StopEnable = 2,
		StopUnEnable = 3
	}

	private RBStatus status;

	private RouletteAction action;

	private bool fHover;

	private bool fPush;

	private float blinkTime;

	private bool fForcedBlinkOff;

	private bool fBlink;

	/// <summary>
	/// The last UV cell applied. The -1 start value matches no cell, so the first updateMeshUV call
	/// always applies.
	/// </summary>
	private int blinkX = -1;

	private int blinkY = -1;

	public override void Awake()
	{
		if (quadMesh != null)
		{
			quadMesh.uv_start0 = new TextureRectUV(128, 640, 128, 128);
		}
		base.Awake();
		status = RBStatus.None;
		blinkX = -1;
		blinkY = -1;
		fForcedBlinkOff = false;
	}

	public override void Update()
	{
		base.Update();
		if (action != null)
		{
			// None goes to StartEnable once the action is enabled. StartEnable goes to StopEnable
			// when rotation begins, or to StartUnEnable during a swipe and back after it.
			// StopEnable goes to StopUnEnable on a skip or when rotation ends, and StopUnEnable
			// goes to None when rotation ends.
			switch (status)
			{
			case RBStatus.None:
				if (action != null && action.isEnable())
				{
					changeStatus(RBStatus.StartEnable);
				}
				break;
			case RBStatus.StartEnable:
				if (action.isRotation())
				{
					changeStatus(RBStatus.StopEnable);
				}
				else if (action.isSwipe())
				{
					changeStatus(RBStatus.StartUnEnable);
				}
				break;
			case RBStatus.StartUnEnable:
				if (action.isRotation())
				{
					changeStatus(RBStatus.StopEnable);
				}
				else if (!action.isSwipe())
				{
					changeStatus(RBStatus.StartEnable);
				}
				break;
			case RBStatus.StopEnable:
				if (action.isSkip() || !action.isRotation())
				{
					changeStatus(RBStatus.StopUnEnable);
				}
				break;
			case RBStatus.StopUnEnable:
				if (!action.isRotation())
				{
					changeStatus(RBStatus.None);
				}
				break;
			}
		}
		blink();
	}

	private void OnDestroy()
	{
		stopBlink();
	}

	protected override void updateMeshUV(int ox, int oy)
	{
		// Skips requests for the cell that is already shown.
		if (blinkX == ox && blinkY == oy)
		{
			return;
		}
		base.updateMeshUV(ox, oy);
		blinkX = ox;
		blinkY = oy;
		quadMesh.setMaterialColor(Color.gray);
	}

	private void setButtonSize(int size)
	{
		setWidth(size);
		setHeight(size);
	}

	public void changeStatus(RBStatus _status)
	{
		if (status != _status)
		{
			// Blinking stops on every change, and only StartEnable and StopEnable restart it.
			// After a blinking state, the other states therefore leave the button locally
			// inactive.
			stopBlink();
			switch (_status)
			{
			case RBStatus.None:
				updateMeshUV(0, 0);
				break;
			case RBStatus.StartEnable:
				updateMeshUV(0, -1);
				startBlink();
				break;
			case RBStatus.StartUnEnable:
				break;
			case RBStatus.StopEnable:
				updateMeshUV(0, 0);
				startBlink();
				break;
			case RBStatus.StopUnEnable:
				break;
			}
			status = _status;
		}
	}

	public RBStatus getStatus()
	{
		return status;
	}

	public void setAction(RouletteAction _action)
	{
		action = _action;
	}

	private void startBlink()
	{
		if (!fBlink)
		{
			setLocalActive(true);
			blinkTime = 0f;
			fBlink = true;
		}
	}

	private void stopBlink()
	{
		if (fBlink)
		{
			fBlink = false;
			blinkTime = 0f;
			setLocalActive(false);
		}
	}

	private void blink()
	{
		if (!fBlink || fForcedBlinkOff)
		{
			return;
		}
		// blinkTime wraps every second, so brightness ramps from 0.5 toward 0.7 and then jumps
		// back; at 0.5 s it is 0.6. fForcedBlinkOff freezes both the timer and the colour.
		blinkTime += Time.deltaTime;
		if (blinkTime >= 1f)
		{
			blinkTime = 0f;
		}
		if (quadMesh != null)
		{
			float num = 0.5f + blinkTime * 0.2f;
			quadMesh.setMaterialColor(new Color(num, num, num));
		}
	}

	public override void OnEvPress(TouchPointInfo tpInfo)
	{
		if (!(action == null))
		{
			fPush = true;
		}
	}

	public override void OnEvRelease(TouchPointInfo tpInfo)
	{
		if (!(action == null))
		{
			// A release counts only if the press began here and the touch is still over the
			// button.
			if (fPush && fHover)
			{
				if (status == RBStatus.StartEnable)
				{
					changeStatus(RBStatus.StopEnable);
					float num = 2f;
					float num2 = Random.Range(0f - num, num);
					// The value lies between 6 and 10: 10 - 2 plus a random offset in -2..2. It is
					// negated for clockwise rotation.
					float num3 = 10f - num + num2;
					if (action.isRotateClockWise())
					{
						action.startRotate(0f - num3);
					}
					else
					{
						action.startRotate(num3);
					}
				}
				else if (status == RBStatus.StopEnable)
				{
					changeStatus(RBStatus.StopUnEnable);
					action.rotationSkip();
				}
			}
			// The press and hover flags are reset on every release.
			OnEvCancel();
		}
	}

	public override void OnEvHover(bool fHover)
	{
		if (!(action == null))
		{
			this.fHover = fHover;
		}
	}

	public override void OnEvCancel()
	{
		fHover = false;
		fPush = false;
	}

	public override bool isActive()
	{
		if (action == null)
		{
			return false;
		}
		return base.isActive() && action.isEnable();
	}

	public void setForcedBlinkOff(bool flag)
	{
		if (fForcedBlinkOff != flag)
		{
			fForcedBlinkOff = flag;
		}
	}
}
