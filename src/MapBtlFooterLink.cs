/*
 * Draws the chain lines between linked footer slots. Each link is an instance of the FooterLink
 * prefab holding a normal and a rainbow LineRenderer. The static links list is shared by all
 * callers: addLink creates the first lines when the list is empty, drawLink and endLink move the
 * last line's end, changeRainbow switches styles, and clearLink destroys them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapBtlFooterLink : MonoBehaviour
{
	[SerializeField]
	private GameObject normalLink;
	private LineRenderer normalLine;
	[SerializeField]
	private GameObject rainbowLink;
	private LineRenderer rainbowLine;

	private LineRenderer nowDrawLine;
	private Vector3 swLinePosition;
	private Vector3 ewLinePosition;

	private static List<MapBtlFooterLink> links = new List<MapBtlFooterLink>();

	public static void addLink(Transform parent, Vector3 wBasePosition, Vector3 wTargetPosition) {
		if (links == null) {
			return;
		}

		Vector3 start = wBasePosition;

		// With an empty list, firstLink adds a placeholder line and a line from base to target,
		// and the next line then starts at target.
		if (links.Count <= 0) {
			firstLink(parent, wBasePosition, wTargetPosition);

			start = wTargetPosition;
		}

		// 現在の描画を確定
		drawLink(start);

		// 次を追加
		MapBtlFooterLink linkObj = createLink(parent, start);
		if (linkObj == null) {
			return;
		}
		
		links.Add(linkObj);
		
		linkObj.changeLine(false);
		linkObj.drawLine(wTargetPosition);
	}

	public static void endLink( Vector3 wePosition ) {
		drawLink(wePosition);
	}

	public static void firstLink( Transform parent, Vector3 wBasePosition, Vector3 wTargetPosition){
		if (links == null) {
			return;
		}

		// 最初にクリア
		clearLink();

		// 準備用
		MapBtlFooterLink linkObj = createLink(parent, wBasePosition);
		if (linkObj == null) {
			return;
		}
		
		links.Add(linkObj);

		linkObj.changeLine(false);

		// 最初の線
		linkObj = createLink(parent, wBasePosition);
		if (linkObj == null) {
			return;
		}

		links.Add(linkObj);

		linkObj.changeLine(false);
		linkObj.drawLine(wTargetPosition);
	}

	protected static MapBtlFooterLink createLink(Transform parent, Vector3 wsPosition) {
		MapBtlFooterLink linkObj = null;
		GameObject obj = MyUtils.loadResourcePrefab("FooterLink", "Prefab/MapBtlCommon");
		if (obj == null) {
			return null;
		}

		// 配置
		MyUtils.setRelationShip(parent, obj.transform, true);
		
		linkObj = obj.GetComponent<MapBtlFooterLink>();
		
		if (linkObj != null) {
			MyUtils.setRelationShip(parent, obj.transform, true);
			
			// The name uses the count before Add, so links are named Link0, Link1 and so on.
			obj.name = "Link" + links.Count;
			linkObj.setLine(wsPosition, wsPosition);
			linkObj.changeLine(false);
		}
		return linkObj;
	}

	public static void drawLink(Vector3 wePosition) {
		if (links == null) {
			return;
		}
		int index = links.Count;
		if (index <= 0) {
			return;
		}
		// Only the newest line moves.
		links[index - 1].drawLine(wePosition);
	}

	public static void clearLink() {
		if (links != null) {
			for (int i = links.Count - 1; i >= 0; i--) {
				GameObject.Destroy(links[i].gameObject);
				links[i] = null;
			}
			links.Clear();
		}
	}

	public static void changeRainbow() {
		if (links != null) {
			for (int i = links.Count - 1; i >= 0; i--) {
				links[i].changeLine(true);
			}
		}
	}


	// 初期設定
	private void Awake()
	{
		if (normalLink != null) {
			normalLine = normalLink.GetComponentInChildren<LineRenderer>();
			if (normalLine != null) {
				normalLine.sortingLayerName = "Perticle";
			}
			// particleのレンダラー設定
			if (normalLink.particleSystem != null && normalLink.particleSystem.renderer != null) {
				normalLink.particleSystem.renderer.sortingLayerName = "Perticle";
			}
		}
		if (rainbowLink != null) {
			rainbowLine = rainbowLink.GetComponentInChildren<LineRenderer>();
			if (rainbowLine != null) {
				rainbowLine.sortingLayerName = "Perticle";
			}
			// particleのレンダラー設定
			if (rainbowLink.particleSystem != null && rainbowLink.particleSystem.renderer != null) {
				rainbowLink.particleSystem.renderer.sortingLayerName = "Perticle";
			}
		}

		swLinePosition = Vector3.zero;
		ewLinePosition = Vector3.zero;
		nowDrawLine = null;
	}

	private void Start()
	{
		enabled = false;
	}

	public void changeLine( bool fRainbow ){
		if (rainbowLink != null) {
			rainbowLink.SetActive(fRainbow);
		}
		if (normalLink != null) {
			normalLink.SetActive(!fRainbow);
		}
		if (fRainbow) {
			nowDrawLine = rainbowLine;
		}
		else {
			nowDrawLine = normalLine;
		}

		// The stored endpoints are applied again so the newly active renderer keeps the same
		// geometry.
		setLine(swLinePosition, ewLinePosition);
	}

	public void setLine(Vector3 swPosition, Vector3 ewPosition){
		// The object sits at the end point with z 0; the line points are drawn at z -0.01.
		ewPosition.z = 0;
		gameObject.transform.position = ewPosition;
		
		swPosition.z = -0.01f;
		ewPosition.z = -0.01f;
		if (nowDrawLine != null) {
			nowDrawLine.SetPosition(0, swPosition);
			nowDrawLine.SetPosition(1, ewPosition);
		}
		
		swLinePosition = swPosition;
		ewLinePosition = ewPosition;
	}

	public void drawLine(Vector3 wPosition) {
		wPosition.z = 0;
		gameObject.transform.position = wPosition;

		wPosition.z = -0.01f;
		if (nowDrawLine != null) {
			nowDrawLine.SetPosition(1, wPosition);
		}

		ewLinePosition = wPosition;
	}
}
