/*
 * Tiles a background image horizontally so that a multi-page world view can step page by page.
 * initialize finds the "main" sprite, measures its width and the screen width in UIRoot units, and
 * clones it into equal numbers of left and right copies that cover up to three screens.
 * setWorldPage shifts the main image back by whole image widths toward the page offset and lines
 * the copies up on either side. initialize runs only once, so later calls with another page count
 * are ignored.
 */
using UnityEngine;

public class MainBgScroll : MonoBehaviour {

	private GameObject mainImageObject;

	private GameObject[] leftImageObject;

	private GameObject[] rightImageObject;

	private int subImageNum;

	public float totalWidth;

	public int totalWorldPage { get; private set; }

	public int worldPage { get; private set; }

	private float imageWidth;

	private float screenWidth;

	private bool fInit = false;

	public void initialize(int totalPage)
	{
		if (!fInit)
		{
			if (mainImageObject == null)
			{
				Transform imageTrans = this.gameObject.transform.FindChild("main");

				if (imageTrans == null)
				{
					return;
				}

				mainImageObject = imageTrans.gameObject;
				UI2DSprite mySprite = mainImageObject.GetComponent<UI2DSprite>();

				if(mySprite != null)
				{
					imageWidth = mySprite.width;
				}

				mySprite = null;

				// Multiplying by the pixel adjustment puts the screen width in the same units as
				// the sprite width.
				screenWidth = Screen.width * UIRoot.GetPixelSizeAdjustment(this.gameObject);
				
				totalWidth = totalPage * screenWidth;
			}

			if (imageWidth < totalWidth && leftImageObject == null)
			{
				int totalImageNum = 3;

				if (totalPage < totalImageNum)
				{
					totalImageNum = totalPage;
				}

				// For example, with a screen of 1136, 3 pages and an image of 2048, the remainder
				// is 1360. That divides to 0, rounds up to 1, and is made even to 2, giving one
				// copy per side.
				float remainWidth = screenWidth * totalImageNum - imageWidth;

				int myImageNum = (int)(remainWidth / imageWidth);

				if (myImageNum * imageWidth < remainWidth)
				{
					myImageNum++;
				}

				if (myImageNum > 0)
				{
					// An odd count is raised by one so that it splits evenly between the left and
					// right sides.
					if ((myImageNum & 0x01) != 0)
					{
						myImageNum++;
					}

					subImageNum = myImageNum >> 1;

					leftImageObject = new GameObject[subImageNum];

					rightImageObject = new GameObject[subImageNum];

					for (int i = 0; i < subImageNum; i++)
					{
						leftImageObject[i] = (GameObject)GameObject.Instantiate(mainImageObject);
						leftImageObject[i].name = "left";
						MyUtils.setRelationShip(this.gameObject.transform, leftImageObject[i].transform, true);

						rightImageObject[i] = (GameObject)GameObject.Instantiate(mainImageObject);
						rightImageObject[i].name = "right";
						MyUtils.setRelationShip(this.gameObject.transform, rightImageObject[i].transform, true);
					}
				}
			}

			// worldPage starts at 0 so it stays valid if setWorldPage rejects the page, for
			// example when totalPage is 0. Otherwise the view starts on the last page.
			worldPage = 0;
			totalWorldPage = totalPage;

			// 正規のscroll位置まで移動する
			setWorldPage(totalPage - 1);

			fInit = true;
		}
	}

	public int getNextPageNum()
	{
		// At the last page the current page is returned instead of an out-of-range index.
		int next = worldPage + 1;

		if (next >= totalWorldPage)
		{
			return worldPage;
		}

		return next;
	}

	public void nextPage()
	{
		setWorldPage(worldPage + 1);
	}

	public int getPrevPageNum()
	{
		// At the first page the current page is returned instead of -1.
		int prev = worldPage - 1;

		if (prev < 0)
		{
			return worldPage;
		}

		return prev;
	}

	public void prevPage()
	{
		setWorldPage(worldPage - 1);
	}

	private void setWorldPage(int page)
	{
		if (page < 0)
		{
			return;
		}

		if (page >= totalWorldPage)
		{
			return;
		}

		worldPage = page;

		float offsetX = worldPage * screenWidth;

		float localposX = 0.0f;

		// For example, page 2 with a screen of 1136 gives an offset of 2272. With an image of
		// 2048, the main image goes to 2048 and one copy per side goes to 0 and 4096.
		while (offsetX > imageWidth)
		{
			offsetX -= imageWidth;

			localposX += imageWidth;
		}
		
		mainImageObject.transform.localPosition = new Vector3(localposX, 0, 0);
		for (int i = 0; i < subImageNum; i++)
		{
			leftImageObject[i].transform.localPosition = new Vector3(localposX - imageWidth * (i + 1), 0, 0);
			rightImageObject[i].transform.localPosition = new Vector3(localposX + imageWidth * (i + 1), 0, 0);
		}		
	}

	public bool isEnablePrevScroll()
	{
		return worldPage > 0;
	}

	public bool isEnableNextScroll()
	{
		return worldPage < totalWorldPage - 1;
	}

}
