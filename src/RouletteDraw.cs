/*
 * Draws a roulette wheel from wedge parts, each with a sort number from 0 to partsNum-1 that fixes
 * its place around the circle. Parts are grouped into PartsDrawObject batches, one per texture and
 * shader pair, and each batch is parented under this object. Most public calls edit the batches
 * and raise fUpdateDraw or fChangeDraw. The next Update then recreates meshes, shares out the free
 * angle, computes each wedge's rotation and redraws the number overlay. Glow moves parts into
 * batches that use the white shader and tints those batches through a pending alpha.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class RouletteDraw : MonoBehaviour
{

	/// <summary>
	/// Inspector default for the number overlay; Awake passes it to setViewNumber, which creates
	/// the overlay only when it is true.
	/// </summary>
	[SerializeField]
	private bool fViewNumber = true;

	private Transform gObjTrans;

	private List<PartsDrawObject> drawObjects;
	private List<PartsDrawObject> whiteObjects;
	/// <summary>
	/// Requests a layout and mesh pass on the next Update; fChangeDraw below also asks every batch
	/// to recreate its mesh before that pass.
	/// </summary>
	private bool fUpdateDraw;
	private bool fChangeDraw;
	private string sortingLayerName;

	/// <summary>
	/// Wheel radius; RouletteParts.getMeshData scales it by 0.01, so the default 12800 gives wedges
	/// 128 units long.
	/// </summary>
	private float radius = 128.0f*100.0f;

	private RoulettePartsNumberDraw numberDraw;

	/// <summary>
	/// Count of parts added and not yet removed; new parts take this value as their sort number,
	/// which keeps numbers contiguous.
	/// </summary>
	private int partsNum;

	private Shader defShader;
	private Shader whiteShader;
	/// <summary>
	/// Pending glow tint. A negative value means nothing is pending; Update applies a value once
	/// and then resets it to -1.
	/// </summary>
	private float whiteAlpha = -1.0f;

	void Awake()
	{
		gObjTrans = gameObject.transform;

		drawObjects = new List<PartsDrawObject>();
		whiteObjects = new List<PartsDrawObject>();
		partsNum = 0;

		defShader = Shader.Find("Unlit/Transparent");

		// The glow shader is taken from a material asset. If the asset is missing, whiteShader
		// stays null and exchangePartsDrawObject returns null, so single-part glow has no effect.
		Material mat = Resources.Load<Material>("Image/Roulette/RouletteWhite");
		if (mat != null) {
			whiteShader = mat.shader;
			mat = null;
		}

		// Runs last because it parents the overlay under gObjTrans, which must already be set.
		setViewNumber (fViewNumber);

	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

		// Mesh recreation runs before the layout pass below, so recreated meshes are laid out in
		// the same frame.
		if (fChangeDraw == true) {
			foreach (PartsDrawObject ins_draw in drawObjects) {
				if (ins_draw != null) {
					ins_draw.reCreateMesh();
				}
			}
			fChangeDraw  = false;
		}

		if (fUpdateDraw == true) {
			if (partsNum > 0) {
				float nowAngle = 0.0f;
				int jointNum = 0;
				foreach (PartsDrawObject ins_draw in drawObjects) {
					if (ins_draw != null) {
						int num = 0;
						// Adds up the angles the batches already have set; num returns how many
						// parts those angles cover.
						nowAngle += ins_draw.getTotalSetAngle(ref num);
						jointNum += num;
					}
				}
			
				// The rest of the circle is shared equally by the parts not covered by a set
				// angle. Example: with 4 parts and one set to 90, addAngle = 270 / 3 = 90. If no
				// part is left free, the remainder is passed undivided, and at 360 or more it is
				// 0.
				float addAngle = 0.0f;
				if (nowAngle < 360.0f) {
					addAngle = 360.0f - nowAngle;
				}
				jointNum = partsNum - jointNum;
				if (jointNum > 0) {
					addAngle /= (float)jointNum;
				}

				foreach (PartsDrawObject ins_draw in drawObjects) {
					if (ins_draw != null) {
						ins_draw.setViewAngle(addAngle);
					}
				}

				// Walks the parts in sort order. Each wedge centre lies half the previous wedge
				// plus half its own past the previous centre, and rotateAngle is that centre
				// measured the other way round the circle. Example: 4 wedges of 90 give centres 0,
				// 90, 180 and 270, and rotateAngle 0, 270, 180 and 90.
				float nowSetAngle = 0.0f;
				nowAngle = 0.0f;
				for (int i = 0; i < partsNum; i ++) {
					foreach (PartsDrawObject ins_draw in drawObjects) {
						if (ins_draw != null) {
							PartsDrawObject.RoulettePartsDrawInfo draw_info = ins_draw.getPartsDrawInfo(i);
							if (draw_info != null) {
								if (i > 0) {
									nowAngle += (nowSetAngle + draw_info.viewAngle) * 0.5f;
								}

								draw_info.rotateAngle = (360.0f - nowAngle) % 360.0f;
								nowSetAngle = draw_info.viewAngle;
							}
						}
					}
				}
			
				// Finds the lowest local z among the batches, starting from 0, so the number
				// overlay can sit one unit below it.
				float layer = 0.0f;
				foreach (PartsDrawObject ins_draw in drawObjects) {
					if (ins_draw != null) {
						ins_draw.updateMesh(radius);
						
						if (ins_draw.gObj != null) {
							if (ins_draw.gObj.transform.localPosition.z < layer) {
								layer = ins_draw.gObj.transform.localPosition.z;
							}
						}
				 	}
				}

				if (numberDraw != null) {
					// Copies one rotateAngle per sort number for the overlay; a slot with no
					// matching part stays 0.
					float[] rotateDegree = new float[partsNum];
					for (int i = 0; i < partsNum; i ++) {
						foreach (PartsDrawObject ins_draw in drawObjects) {
							if (ins_draw != null) {
								PartsDrawObject.RoulettePartsDrawInfo draw_info = ins_draw.getPartsDrawInfo(i);
								if (draw_info != null) {
									rotateDegree[i] = draw_info.rotateAngle;
								}
							}
						}
					}
				
					numberDraw.updateMesh(partsNum, radius, rotateDegree);
					numberDraw.setLayer(layer-1.0f);
				}

			}

			fUpdateDraw = false;
		}

		// Tints only the batches on whiteObjects, using a grey with equal channels; Color's
		// three-argument constructor sets alpha to 1.
		if (whiteAlpha >= 0.0f) {
			Color col = new Color(whiteAlpha,whiteAlpha,whiteAlpha);
			foreach (PartsDrawObject ins_draw in whiteObjects) {
				if (ins_draw == null) {
					continue;

				} else {
					ins_draw.setMaterialColor(col);
				}
			}
			whiteAlpha = -1.0f;
		}


	}



	/// <summary>
	/// Releases the overlay and every batch. The lists are then nulled, so calls that null-check
	/// them return early.
	/// </summary>
	public void OnDestroy()
	{
		if (numberDraw != null) {
			numberDraw.dispose();
		}

		if (whiteObjects != null) {
			whiteObjects.Clear();
			whiteObjects = null;
		}
		if (drawObjects != null) {
			foreach (PartsDrawObject ins_draw in drawObjects) {
				if (ins_draw != null) {
					ins_draw.dispose();
				}
			}
			drawObjects.Clear();
			drawObjects = null;
		}

	}





	/// <summary>
	/// Puts a part into a default-shader batch with the same texture, or creates and parents a new
	/// batch when none exists. Returns false when the part or its texture is null. New parts always
	/// go to default-shader batches, even while other batches glow.
	/// </summary>
	protected virtual bool createPartsObject(RouletteParts parts, float angle = -1.0f)
	{
		if (parts == null) {
			return false;
		}

		Texture2D tex = parts.getTexture();
		if (tex == null) {
			return false;
		}


		int size = drawObjects.Count;
		for (int i=0; i<size; i++) {
			if (drawObjects[i].isUsed(defShader) == false) {
				continue;
			}
			
			if (drawObjects[i].isUsed(tex) == true) {
				drawObjects[i].Add(parts, angle);			
				return true;
			}
		}
			
		// 新規作成
		PartsDrawObject newDrawObj = new PartsDrawObject(tex, defShader);
		if (newDrawObj == null) {
			return false;
		}
		
		newDrawObj.Add(parts, angle);
		drawObjects.Add(newDrawObj);

		// A batch created after setSortingLayer picks up the stored layer name here.
		if (sortingLayerName != null) {
			if (newDrawObj.meshRenderer != null) {
				newDrawObj.meshRenderer.sortingLayerName = sortingLayerName;
			}
		}

		MyUtils.setRelationShip(gObjTrans, newDrawObj.gObj.transform, true);

		return true;
	}

	public RouletteParts AddParts(RouletteParts parts)
	{
		return AddParts(parts, -1);
	}

	/// <summary>
	/// Appends the part with sort number partsNum, so it comes last around the wheel. The count
	/// grows even when createPartsObject returns false, for example when the part has no texture.
	/// </summary>
	public RouletteParts AddParts(RouletteParts parts, float angle)
	{
		if (parts != null) {
			parts.setSortNo(partsNum);
			partsNum ++;

			createPartsObject(parts, angle);

			fUpdateDraw = true;
		}

		return parts;
	}

	public void SubParts(RouletteParts parts)
	{
		if (parts == null) {
			return;
		}

		int sortNo = parts.getSortNo();	

		SubParts(sortNo);
	}

	/// <summary>
	/// Removes the part with this sort number, disposes its batch if that leaves it empty, and
	/// moves every later number down by one. Example: removing 1 from parts 0..3 turns 2 and 3 into
	/// 1 and 2, and partsNum becomes 3. An unknown number returns without changing anything.
	/// </summary>
	public void SubParts(int sortNo)
	{
		PartsDrawObject ins_draw = getDrawObject(sortNo);
		if (ins_draw == null) {
			return;
		}
		
		RouletteParts parts = ins_draw.getParts(sortNo);
		if (parts == null) {
			return;
		}

		ins_draw.Sub(parts);
		parts = null;


		// 空なら消去
		if (ins_draw.getNum() <= 0) {
			ins_draw.dispose();
			drawObjects.Remove(ins_draw);
			if (whiteObjects != null) {
				whiteObjects.Remove(ins_draw);
			}
		}

		// ソート番号の補正
		for (int i = sortNo+1; i < partsNum; i ++) {
			ins_draw = getDrawObject(i);
			if (ins_draw == null) {
				continue;
			}
			
			parts = ins_draw.getParts(i);
			if (parts == null) {
				continue;
			}
					
			parts.setSortNo(i-1);
		}
		partsNum --;

		fUpdateDraw = true;
	}


	/// <summary>
	/// Moves one part into a batch that has its texture and uses sh_1, reusing such a batch or
	/// creating one. Its draw info travels with it, so its angles are kept. Returns the batch now
	/// holding the part, or the same batch if it already uses sh_1. Returns null for a null shader
	/// or an unknown number; sh_0 is only null-checked.
	/// </summary>
	private PartsDrawObject exchangePartsDrawObject(int sortNo, Shader sh_0, Shader sh_1)
	{
		if (drawObjects == null) {
			return null;
		}

		if (sh_0 == null || sh_1 == null) {
			return null;
		}

		// 切り替え元のシェーダになっているパーツを探す
		PartsDrawObject ins_src = getDrawObject(sortNo);
		if (ins_src == null) {
			return null;
		}

		if (ins_src.isUsed(sh_1) == true) {
			return ins_src;
		}

		// 使えるオブジェクトを探す
		PartsDrawObject ins_dst = null;
		foreach (PartsDrawObject ins_draw in drawObjects) {
			if (ins_draw == null) {
				continue;
			}

			if (ins_draw.isUsed(ins_src.texture) && ins_draw.isUsed(sh_1)) {
				ins_dst = ins_draw;
				break;
			}
		}


		// 使えるものが無い場合は新規に作る
		if (ins_dst == null) {
			ins_dst = new PartsDrawObject(ins_src.texture, sh_1);
			drawObjects.Add(ins_dst);
			if (sortingLayerName != null) {
				if (ins_dst.meshRenderer != null) {
					ins_dst.meshRenderer.sortingLayerName = sortingLayerName;
				}
			}
		
			MyUtils.setRelationShip(gObjTrans, ins_dst.gObj.transform, true);
		}


		RouletteParts ins_parts = ins_src.getParts(sortNo);
		PartsDrawObject.RoulettePartsDrawInfo draw_info = ins_src.getPartsDrawInfo(sortNo);

		ins_src.Sub(ins_parts);
		ins_dst.Add(ins_parts, draw_info);
		
		// 空なら消去
		if (ins_src.getNum() <= 0) {
			ins_src.dispose();
			drawObjects.Remove(ins_src);
			if (whiteObjects != null) {
				whiteObjects.Remove(ins_src);
			}
		}
		
		fUpdateDraw = true;

		return ins_dst;
	}

	/// <summary>
	/// Moves every batch on sh_0 to sh_1. A batch merges into another batch with the same texture
	/// and sh_1 when one exists; otherwise its shader is switched in place. Going from the end
	/// keeps the indices of unvisited batches valid when a merged batch is removed.
	/// </summary>
	private void exchangeAllPartsDrawObject(Shader sh_0, Shader sh_1)
	{
		if (drawObjects == null) {
			return;
		}

		for (int i=drawObjects.Count-1; i >= 0; i--) {
			PartsDrawObject ins_draw_0 = drawObjects[i];
			if (ins_draw_0 == null) {
				continue;
			}
			if (ins_draw_0.isUsed(sh_0) == false) {
				continue;
			}

			// ブレンドモード／テクスチャが一致
			PartsDrawObject ins_draw_1 = null;
			for (int n=drawObjects.Count-1; n >= 0; n --) {
				if (n == i) {
					continue;
				}

				ins_draw_1 = drawObjects[n];
				if (ins_draw_1.isUsed(ins_draw_0.texture) && ins_draw_1.isUsed (sh_1)) {
					break;
				}
				ins_draw_1 = null;
			}

			if (ins_draw_1 == null) {
				// srcのシェーダ書き換えで対応
				ins_draw_0.changeShader(sh_1);

			} else {
				//  移動して削除
				ins_draw_1.Add(ins_draw_0);
				ins_draw_0.dispose();
				drawObjects.Remove(ins_draw_0);
				if (whiteObjects != null) {
					whiteObjects.Remove(ins_draw_0);
				}
			}
		}

		fUpdateDraw = true;
	}


	// 光らせる／光らせるとセットでアルファ値も設定したほうが良い
	public void AddWhiteParts(int sortNo)
	{
		if (sortNo < 0) {
			// 全光らせる
			exchangeAllPartsDrawObject(defShader, whiteShader);

			foreach (PartsDrawObject ins_draw in drawObjects) {
				if (ins_draw == null) {
					continue;
				}

				if (whiteObjects.Contains(ins_draw) == true) {
					continue;
				}
				whiteObjects.Add(ins_draw);

				ins_draw.setMaterialColor(Color.gray);
			}
			

		} else {
			// 指定だけ光らせる
			PartsDrawObject ins_draw = exchangePartsDrawObject(sortNo, defShader, whiteShader);
			if (ins_draw != null) {
				if (whiteObjects != null) {
					if (whiteObjects.Contains(ins_draw) == false) {
						whiteObjects.Add(ins_draw);
						ins_draw.setMaterialColor(Color.gray);									
					}
				}
			}
		}
	}

	// 光りを消す
	public void SubWhiteParts(int sortNo)
	{
		if (sortNo < 0) {
			// 全消灯		
			exchangeAllPartsDrawObject(whiteShader, defShader);

			if (whiteObjects != null) {
				whiteObjects.Clear();
			}

		} else {
			// 指定のみ消灯
			exchangePartsDrawObject(sortNo, whiteShader, defShader);
		}
	}
	
	/// <summary>
	/// Maps input from the range -1..1 to 0..1 and keeps it for the next Update. Example: 0 gives
	/// 0.5 and 1 gives 1. Input below -1 gives a negative value, which counts as nothing pending.
	/// </summary>
	public void setWhiteAlpha(float alpha)
	{
		if (whiteObjects == null) {
			return;
		}

		// -1 ～ 1
		whiteAlpha = (1.0f + alpha) * 0.5f;
	}


	/// <summary>
	/// Disposes every batch and resets the count to 0; the number overlay is kept.
	/// </summary>
	public void clearAllParts()
	{
		if (drawObjects == null) {
			return;
		}

		if (whiteObjects != null) {
			whiteObjects.Clear();
		}

		foreach (PartsDrawObject ins_draw in drawObjects) {
			if (ins_draw == null) {
				continue;
			}
			ins_draw.dispose();
		}
		drawObjects.Clear();
		partsNum = 0;

		fUpdateDraw = true;
	}

	public int getPartsNum()
	{
		return partsNum;
	}

	/// <summary>
	/// Returns the sort number itself when no part has it.
	/// </summary>
	public int getPartsId(int sortNo)
	{
		PartsDrawObject ins_draw = getDrawObject(sortNo);
		if (ins_draw == null) {
			return sortNo;
		}

		RouletteParts ins_parts = ins_draw.getParts(sortNo);
		if (ins_parts == null) {
			return sortNo;
		}

		return ins_parts.getPartsId();
	}

	/// <summary>
	/// The value comes from the last layout pass in Update, so it lags behind changes made since
	/// then; 0 if the number is unknown.
	/// </summary>
	public float getPartsRotateAngle(int sortNo)
	{
		PartsDrawObject ins_draw = getDrawObject(sortNo);
		if (ins_draw == null) {
			return 0.0f;
		}

		PartsDrawObject.RoulettePartsDrawInfo draw_info = ins_draw.getPartsDrawInfo(sortNo);
		if (draw_info == null) {
			return 0.0f;
		}
		
		return draw_info.rotateAngle;
	}

	public float getPartsViewAngle(int sortNo)
	{
		PartsDrawObject ins_draw = getDrawObject(sortNo);
		if (ins_draw == null) {
			return 0.0f;
		}

		PartsDrawObject.RoulettePartsDrawInfo draw_info = ins_draw.getPartsDrawInfo(sortNo);
		if (draw_info == null) {
			return 0.0f;
		}
		
		return draw_info.viewAngle;
	}


	/// <summary>
	/// Finds the wedge that covers rotAngle; each wedge spans rotateAngle plus or minus half its
	/// viewAngle, with the lower bound inclusive. A wedge whose lower edge falls below 0 wraps past
	/// zero: rotateAngle 0 with viewAngle 90 covers 315..360 and 0..45. Returns 0 when no wedge
	/// matches, the same value as for wedge 0.
	/// </summary>
	public int getSortNo(float rotAngle)
	{
		for (int i=0; i < partsNum; i ++) {
			PartsDrawObject ins_draw = getDrawObject(i);
			if (ins_draw == null) {
				continue;
			}
			PartsDrawObject.RoulettePartsDrawInfo draw_info = ins_draw.getPartsDrawInfo(i);

			if (draw_info != null) {
				float angle_0 = draw_info.rotateAngle - draw_info.viewAngle*0.5f;
				float angle_1 = draw_info.rotateAngle + draw_info.viewAngle*0.5f;
				if (angle_0 < 0.0f) {
					if (rotAngle >= 360.0f+angle_0) {
						return i;

					} else if (rotAngle < angle_1) {
						return i;
					}
				} else {
					if (rotAngle >= angle_0 && rotAngle < angle_1) {
						return i;
					}
				}
			}				
		}
		return 0;
	}

	/// <summary>
	/// Does not raise fUpdateDraw, so the new radius is used at the next layout pass that another
	/// change triggers.
	/// </summary>
	public void setRadius(float _radius)
	{
		radius = _radius;
	}

	public float getRadius()
	{
		return radius;
	}	



	/// <summary>
	/// Searches the batches in order and returns the first whose getParts finds this sort number,
	/// or null if none does.
	/// </summary>
	private PartsDrawObject getDrawObject(int sortNo)
	{
		foreach (PartsDrawObject ins_draw in drawObjects) {
			if (ins_draw == null) {
				continue;
			}

			RouletteParts parts = ins_draw.getParts(sortNo);
			if (parts != null) {
				return ins_draw;
			}
		}

		return null;
	}



	// パーツのUV情報を変更
	public virtual void changePartsUV(int sortNo, int partsId, int uvIndex)
	{
		PartsDrawObject ins_draw = getDrawObject(sortNo);
		if (ins_draw == null) {
			return;
		}
		
		RouletteParts parts = ins_draw.getParts(sortNo);
		parts.setRoulettePartsData(partsId, uvIndex);
		fUpdateDraw = true;
		fChangeDraw	  = true;
	}

	/// <summary>
	/// Swaps two parts' places by swapping their sort numbers. When they sit in different batches,
	/// each part is removed and re-added to its own batch with its own draw info after renumbering.
	/// </summary>
	public virtual void exchangeParts(int sortNo_0, int sortNo_1)
	{
		if (sortNo_0 == sortNo_1) {
			return;
		}
		PartsDrawObject ins_draw_0  = getDrawObject(sortNo_0);
		PartsDrawObject ins_draw_1  = getDrawObject(sortNo_1);
		if (ins_draw_0 == null || ins_draw_1 == null) {
			return;
		}
		RouletteParts ins_parts_0 = ins_draw_0.getParts(sortNo_0);
		RouletteParts ins_parts_1 = ins_draw_1.getParts(sortNo_1);
		PartsDrawObject.RoulettePartsDrawInfo draw_info_0 = ins_draw_0.getPartsDrawInfo(sortNo_0);
		PartsDrawObject.RoulettePartsDrawInfo draw_info_1 = ins_draw_1.getPartsDrawInfo(sortNo_1);
		ins_parts_0.setSortNo(sortNo_1);
		ins_parts_1.setSortNo(sortNo_0);

		if (ins_draw_0.Equals(ins_draw_1) != true) {
			ins_draw_0.Sub(ins_parts_0);
			ins_draw_1.Sub(ins_parts_1);
			ins_draw_0.Add(ins_parts_0, draw_info_0);
			ins_draw_1.Add(ins_parts_1, draw_info_1);
		}
		
		fUpdateDraw = true;
		fChangeDraw	  = true;
	}



	// ソートレイヤーを設定する
	public void setSortingLayer(string name)
	{
		if (name == null) {
			return;
		}

		if (sortingLayerName != name) {			
			sortingLayerName = name;
			for (int i = drawObjects.Count, n = 0; n < i; n ++) {
				if (drawObjects[n].meshRenderer != null) {
					drawObjects[n].meshRenderer.sortingLayerName = sortingLayerName;
				}
			}

			// 数字描画にも対応
			if (numberDraw != null) {
				numberDraw.meshRenderer.sortingLayerName = sortingLayerName;
			}
		}
	}

	// 動的に画像を交換する処理.以降は更新するまで、それらを利用し直す必要がある.
	public void changeTexture(Texture2D srcTex, Texture2D newTex)
	{
		if (srcTex == null || newTex == null) {
			return;
		}

		foreach (PartsDrawObject ins_draw in drawObjects) {
			if (ins_draw == null) {
				continue;
			}

			if (ins_draw.isUsed(srcTex)) {
				ins_draw.changeTexture(newTex);
			}
		}
		fUpdateDraw = true;
	}

	/// <summary>
	/// The overlay is created once, on the first true, from the wheel base texture, and parented
	/// here; later calls only toggle whether it is shown.
	/// </summary>
	public void setViewNumber(bool flag)
	{
		fViewNumber = flag;
		if (numberDraw == null && fViewNumber == true) {
			Texture2D wheel = Resources.Load<Texture2D>("Image/Roulette/RouletteBase");
			numberDraw = new RoulettePartsNumberDraw(wheel);
			numberDraw.initialize(null);
			wheel = null;
			MyUtils.setRelationShip(gObjTrans, numberDraw.gObj.transform, true);
			if (sortingLayerName != null && numberDraw != null) {
				numberDraw.meshRenderer.sortingLayerName = sortingLayerName;
			}
		}
		
		if (numberDraw != null) {
			numberDraw.setView(fViewNumber);
		}
	}
}
