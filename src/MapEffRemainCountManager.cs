/*
 * Singleton that drives the remaining-count effects on the player and on the roulette, and turns
 * changes in the player's walk count into recovery. initialize must run first: it points the
 * player effect at the given transform and the roulette effect at the player's value image, so the
 * roulette number flies to the player counter. The appear methods and startDisAppear alternate
 * under fAppear, and the animations they return are gathered in playList for isPlaying.
 * recoverCount holds the walk count already accounted for, and Update reports any change made
 * since the last sync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapEffRemainCountManager : SingletonMonoBehaviour<MapEffRemainCountManager>
{
	[SerializeField]
	private MapEffOnPlayerRemainValue comOnPlayer;

	[SerializeField]
	private MapEffOnRouletteRemainValue comOnRoulette;

	private bool fAppear;

	private List<MapAnimeBase> playList = new List<MapAnimeBase>();

	private MapPlayerStatusData playerStatusData;

	private int recoverCount;

	private void Awake()
	{
		// A second instance destroys its own object, so only the registered singleton stays.
		if (SingletonMonoBehaviour<MapEffRemainCountManager>.Instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		this.fAppear = false;
		this.recoverCount = 0;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (this.comOnPlayer != null && this.comOnPlayer.walkCount != this.recoverCount)
		{
			// Only the unaccounted part is recovered. A walkCount of 5 after a sync at 3 passes 2,
			// then recoverCount becomes 5, so the next frame does nothing.
			int num = this.comOnPlayer.walkCount - this.recoverCount;
			Log.i(" +++ Walk Recover = " + num + "(" + this.comOnPlayer.walkCount + " - " + this.recoverCount + ")");
			MapSkillManager.Instance.effectRecoverWalking(this.playerStatusData, num);
			this.recoverCount = this.comOnPlayer.walkCount;
			if (MapMenuDistanceCount.getViewMode() == MapMenuDistanceCount.ViewMode.Distance)
			{
				// Distance view uses the walk count minus one, so a count of 0 leaves the display
				// untouched.
				int num2 = this.comOnPlayer.walkCount - 1;
				if (num2 >= 0)
				{
					num2 = MapManager.getInstance().getSearchPathToBossInWalk(num2);
					MapMenuDistanceCount.updateValue(num2);
				}
			}
		}
	}

	public void initialize(Transform tTrans, Vector3 offPos, MapPlayerStatusData _playerStatusData)
	{
		if (this.comOnPlayer != null)
		{
			this.comOnPlayer.setTarget(tTrans, offPos);
			if (this.comOnRoulette != null)
			{
				this.comOnRoulette.setTarget(this.comOnPlayer.getRefValueImage());
			}
		}
		this.playerStatusData = _playerStatusData;
	}

	public void setUpdateValue(Vector3 _ePos, int _wCnt, int _bVal)
	{
		if (this.comOnPlayer != null)
		{
			this.comOnPlayer.setUpdateValue(_ePos, _wCnt, _bVal);
			// Syncing here keeps Update from treating a directly set value as recovery.
			this.recoverCount = this.comOnPlayer.walkCount;
		}
	}

	public bool isRecovering()
	{
		return this.comOnPlayer.walkCount != this.recoverCount;
	}

	public void startAppear(int value, Vector3 screenPoint)
	{
		if (this.fAppear)
		{
			return;
		}
		if (this.comOnPlayer == null)
		{
			return;
		}
		if (this.comOnRoulette == null)
		{
			return;
		}
		uint scDelay = 0u;
		this.comOnPlayer.updateTrans();
		// The player effect waits ON_PLAY_REMAIN_DELAY_TIME, the moment the roulette number
		// vanishes.
		this.playList.AddRange(this.comOnPlayer.startAppear(value, MapEffOnRouletteRemainValue.ON_PLAY_REMAIN_DELAY_TIME + scDelay));
		this.playList.AddRange(this.comOnRoulette.startAppear(value, screenPoint, scDelay));
		this.recoverCount = this.comOnPlayer.walkCount;
		this.fAppear = true;
	}

	public void startShortAppear(int value)
	{
		if (this.fAppear)
		{
			return;
		}
		if (this.comOnPlayer == null)
		{
			return;
		}
		if (this.comOnRoulette == null)
		{
			return;
		}
		this.comOnPlayer.updateTrans();
		this.comOnPlayer.startShortAppear(value);
		this.comOnRoulette.startShortAppear();
		this.recoverCount = this.comOnPlayer.walkCount;
		this.fAppear = true;
	}

	public void startDisAppear()
	{
		if (!this.fAppear)
		{
			return;
		}
		MapAnimeBase[] collection = null;
		if (this.comOnPlayer != null)
		{
			collection = this.comOnPlayer.startDisAppear();
			if (collection != null)
			{
				this.playList.AddRange(collection);
			}
		}
		if (this.comOnRoulette != null)
		{
			collection = this.comOnRoulette.startDisAppear();
			if (collection != null)
			{
				this.playList.AddRange(collection);
			}
		}
		this.fAppear = false;
	}

	/// <summary>
	/// Walks from the end, dropping null or finished animations, and stops at the first one still
	/// playing. Earlier entries are only pruned on later calls, and an empty list means nothing is
	/// playing.
	/// </summary>
	public bool isPlaying()
	{
		int count = this.playList.Count;
		if (count <= 0)
		{
			return false;
		}
		for (int i = count - 1; i >= 0; i--)
		{
			if (this.playList[i] != null)
			{
				if (this.playList[i].isPlay())
				{
					return true;
				}
			}
			this.playList.RemoveAt(i);
		}
		return false;
	}
}
