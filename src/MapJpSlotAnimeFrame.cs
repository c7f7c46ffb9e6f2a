/*
 * Brings the slot frame in with a slide and a spin, both kept in animeList. It then spawns five
 * firework prefabs under the UI Root, one each time 200 units of MapAnimeManager lapsed time pass.
 * changeImage swaps the frame sprite by slot type.
 */
using System;

[System.Serializable]
public class MapJpSlotAnimeFrame : MapSlotAnimeFrame
{
	private const uint FIRE_WORK_DELAY = 200;

	private int fireWorkCount;
	private uint fireWorkDelay;

	public override void changeImage(int slotType)
	{
		// Out-of-range slot types leave the current sprite as it is.
		if (slotType < 0 ||
		    slotType >= (int)MapJPSlotManager.JPSlotType.Max)
		{
			return;
		}

		if (this.spriteFrame != null)
		{
			// slotType has been checked against JPSlotType, so only a matching frame sprite name is
			// built.
			this.spriteFrame.spriteName = "ItemJPSlotFrame"+ slotType;
		}
	}

	public override void playAppear()
	{
		this.initializeAppear();
		this.clearAnime();

		// 花火数.
		this.fireWorkCount = 5;

		// 移動.
		MapAnimeMove animeMove = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(this.gameObject, false);
		if (animeMove != null)
		{
			animeMove.setAnimeInfo(new UnityEngine.Vector3(0f, -this.gObjTrans.localPosition.y, 0f), SLIDE_IN_TIME);
			animeMove.play(1, 800);
			this.animeList.Add(animeMove);
		}

		// 回る.
		MapAnimeRotateSlot animeRotate = MapAnimeManager.createMapAnimeObject<MapAnimeRotateSlot>(this.gameObject, false);
		if (animeRotate != null)
		{
			animeRotate.setAnimeInfo(new UnityEngine.Vector3(0f, 0f, 4f), ROTATE_UP_TIME);
			animeRotate.play(1, 1100);
			this.animeList.Add(animeRotate);
		}

		// The first firework waits a full delay after playAppear.
		this.fireWorkDelay = FIRE_WORK_DELAY;
	}

	private void Update()
	{
		if (this.fireWorkCount > 0)
		{
			// lapsedTime is subtracted only while it is smaller than the remaining unsigned delay,
			// so the counter stays above zero; a frame that reaches the delay fires one firework
			// and restarts the full delay.
			if (this.fireWorkDelay > MapAnimeManager.Instance.lapsedTime)
			{
				this.fireWorkDelay -= MapAnimeManager.Instance.lapsedTime;
				return;
			}

			this.fireWorkDelay = FIRE_WORK_DELAY;

			UnityEngine.GameObject fire_work = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/Result/WorldOpen/hanabi"));
			fire_work.transform.parent = UnityEngine.GameObject.Find("UI Root").transform;
			// insideUnitSphere scaled by 200 puts each firework within 200 units of the UI Root
			// origin, z included.
			fire_work.transform.localPosition = UnityEngine.Random.insideUnitSphere * 200f;

			this.fireWorkCount -= 1;
		}
	}
}
