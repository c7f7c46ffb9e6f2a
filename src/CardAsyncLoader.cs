/*
 * Queues card image requests and fills each request's UI2DSprite from a coroutine, one request per
 * frame, on a single loader object that load creates on first use. load drops requests with a
 * non-positive id or no sprite. addLoadData appends to loadList and starts the coroutine only when
 * fLoading shows none is running. OnLoadImage then drains the list in arrival order before
 * clearing the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Sugoroku.Card;

public class CardAsyncLoader : SingletonMonoBehaviour<CardAsyncLoader>
{
	public enum ViewType : byte
	{
		Thumbnail,
		All,
	}

	public class SettingData
	{
		public SettingData(int cardId, ViewType vType, UI2DSprite spr)
		{
			this.CardId = cardId;
			this.VType = vType;
			this.refSprite = spr;
		}

		public int CardId { get; private set; }
		public ViewType VType { get; private set; }
		public UI2DSprite refSprite { get; private set; }

		public void clear()
		{
			this.CardId = 0;
			this.VType = ViewType.Thumbnail;
			this.refSprite = null;
		}
	}

	protected List<SettingData> loadList;
	/// <summary>
	/// True from the moment the coroutine is started until OnLoadImage empties the list; it keeps a
	/// second coroutine from draining the same list.
	/// </summary>
	protected bool fLoading;

	#region static method
	public static void load(int cardId, ViewType vType, UI2DSprite spr)
	{
		if (cardId <= 0 || spr == null)
			return;

		if (SingletonMonoBehaviour<CardAsyncLoader>.Instance == null)
		{
			var o = new GameObject("CardAsyncLoader", typeof(CardAsyncLoader));
			if (o == null)
				return;
		}

		SingletonMonoBehaviour<CardAsyncLoader>.Instance.addLoadData(new SettingData(cardId, vType, spr));
	}
	#endregion
	#region MonoBehaviour method

	protected void Awake()
	{
		this.fLoading = false;
	}

	protected override void OnDestroy()
	{
		// Stopping by name works because addLoadData starts the coroutine with the same string
		// name.
		this.StopCoroutine("OnLoadImage");

		this.fLoading = false;
		if (this.loadList != null)
		{
			this.loadList.Clear();
			this.loadList = null;
		}

		base.OnDestroy();
	}
	#endregion
	#region protected method

	protected void addLoadData(SettingData d)
	{
		if (this.loadList == null)
		{
			this.loadList = new List<SettingData>();
		}

		this.loadList.Add(d);

		if (!this.fLoading)
		{
			this.fLoading = true;
			this.StartCoroutine("OnLoadImage");
		}
	}
	#endregion
	#region coroutine method

	protected IEnumerator OnLoadImage()
	{
	
		while (this.loadList.Count > 0)
		{
			var d = this.loadList[0];
			this.loadList.RemoveAt(0);

			if (d != null)
			{
				Texture2D cardTexture2D = null;
				switch (d.VType)
				{
				case ViewType.Thumbnail:
					cardTexture2D = CardUtility.LoadThumbnailImage(d.CardId);
					break;
				case ViewType.All:
					cardTexture2D = CardUtility.LoadCharacterImage(d.CardId);
					break;
				}


				if (cardTexture2D != null)
				{
					// The sprite covers the whole texture, with its pivot at the bottom-left
					// corner.
					Sprite cardSprite = Sprite.Create (cardTexture2D, new Rect (0, 0, cardTexture2D.width, cardTexture2D.height), new Vector2 (0f, 0f));
					d.refSprite.sprite2D = cardSprite;
				}

				// Clearing drops the request's sprite reference once the request has been served,
				// whether or not a texture was loaded.
				d.clear();
			}

			yield return null;
		}

		this.fLoading = false;
	}
	#endregion
}
