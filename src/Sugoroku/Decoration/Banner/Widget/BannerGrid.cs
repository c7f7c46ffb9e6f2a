using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;
using UnityEngine;

namespace Sugoroku.Decoration.Banner.Widget
{
	/// <summary>
	/// バナー一覧 ("Banner Grid"): one button a banner, in the order the broker numbered them, with
	/// the banner image downloaded from the server; a tap opens the banner's URL.
	/// flagSetBanner 0 is the news list (DataApiBroker leaves out the invite-code and serial banners).
	/// </summary>
	public class BannerGrid : MonoBehaviour
	{
		public int flagSetBanner = 0;

		private List<BannerTableEntity> banners = new List<BannerTableEntity>();

		void Start()
		{
			Sugoroku.Api.Data.DataApiBroker.Instance.RequestDataBanner(new DataBannerStrategy());
		}

		public void SetBanners(IDictionary<uint, BannerTableEntity> bannerDictionary)
		{
			banners.Clear();
			List<uint> keys = new List<uint>(bannerDictionary.Keys);
			keys.Sort();
			foreach (uint key in keys)
			{
				BannerTableEntity banner = bannerDictionary[key];
				GameObject button = new GameObject(banners.Count.ToString());
				button.transform.parent = transform;
				button.transform.localScale = Vector3.one;
				UI2DSprite sprite = button.AddComponent<UI2DSprite>();
				button.AddComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnBannerClicked"));
				banners.Add(banner);
				StartCoroutine(LoadImage(sprite, banner));
			}
			UIGrid grid = gameObject.GetComponent<UIGrid>();
			if (grid != null) grid.Reposition();
		}

		IEnumerator LoadImage(UI2DSprite sprite, BannerTableEntity banner)
		{
			DownLoadImageData image = ImageDownLoader.download(banner.BannerId + ".png", "Banner", banner.DateUpdate);
			if (image == null) yield break;
			while (!image.IsFinish) yield return null;
			if (sprite != null) sprite.sprite2D = image.convertSprite();
		}

		public void OnBannerClicked()
		{
			BannerTableEntity banner = banners[int.Parse(UIButton.current.name)];
			if (!string.IsNullOrEmpty(banner.Url)) Application.OpenURL(banner.Url);
		}
	}
}
