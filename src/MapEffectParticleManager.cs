/*
 * Spawns effect prefabs, keeps a list of their MapEffectParticle components, and destroys each
 * effect in Update once its isAlive flag goes false. createParticle loads the prefab and parents
 * it under the UI parent or the map stage world, depending on the render layer. It then places the
 * object, sets its sorting order, lifetime and ID, and adds it to the list. Deleting an effect
 * only zeroes its lifetime, so the destroy itself happens in a later Update. Destroying the
 * manager destroys every listed effect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MapEffectParticle用のリストを持つ
/// </summary>
public class MapEffectParticleManager : SingletonMonoBehaviour<MapEffectParticleManager>
{
	public GameObject uiEffectParent;

	private List<MapEffectParticle> list = new List<MapEffectParticle>();

	private void Awake()
	{
		// 同じゲームオブジェクトを消す
		if(this != MapEffectParticleManager.Instance)
		{
			// A second instance removes its whole GameObject, leaving only the one the singleton
			// returns.
			Destroy(this.gameObject);
			return;
		}
	}

	private void Update()
	{
		int max = list.Count;

		// Walking backwards lets RemoveAt drop entries without shifting the ones not yet visited.
		for(int i = max-1; i>=0 ; --i)
		{
			MapEffectParticle tmp = list[i];
			// Null entries are skipped and stay in the list.
			if(tmp == null){ continue;}

			if(!tmp.isAlive)
			{
				//リストから消す
				Log.i("MapEffectParticle:Update(): Remove!");
				list.RemoveAt(i);
				Destroy(tmp.gameObject);
			}	
		}
	}

	protected override void OnDestroy()
	{
		int max = list.Count;

		for(int i = max-1; i>=0 ; --i)
		{
			MapEffectParticle tmp = list[i];
			if(tmp == null){ continue;}

			Destroy(tmp.gameObject);
			list.RemoveAt(i);
		}
		// Clear drops the null entries that the loop skipped.
		list.Clear();
		base.OnDestroy();
	}

	/////////////////////////////////////////////////////////
	public bool isParticlesExist()
	{
		Log.i("isParticleExist("+list.Count+")");
		return list.Count > 0;
	}

	/// <summary>
	/// パーティクルを作成
	/// </summary>
	/// <param name="_id">パーティクルに登録するID</param>
	/// <param name="name">パーティクルの名前</param>
	/// <param name="position">生成位置</param>
	/// <param name="layer">レイヤー指定。</param>
	/// <param name="existTime">パーティクルが残っている秒数</param>
	public MapEffectParticle createParticle(int _id, string name, Vector3 position, MapDefine.RenderLayer layer, float existTime = 0f)
	{
		// 読み込み
		GameObject obj = MyUtils.loadResourcePrefab(name, "Prefab");
		if(obj == null)
		{
			return null;
		}

		// レイヤー状態で親を変更
		int layerNo = LayerMask.NameToLayer("Default");
		// Layers at or above MAX are treated as UI. The object is moved to the MenuUI layer and
		// placed under uiEffectParent when that is set; otherwise its parent stays as loaded.
		if(layer >= MapDefine.RenderLayer.MAX)
		{
			// UI用
			layerNo = LayerMask.NameToLayer("MenuUI");
			obj.layer = layerNo;
			if(uiEffectParent != null)
			{
				obj.transform.parent = uiEffectParent.transform;
			}
		}
		else
		{
			// ゲームマップ用
			SingletonMonoBehaviour<MapStageWorld>.Instance.addChildObject(obj);
		}

		// 配置
		obj.transform.localPosition = position;
		// Set after parenting, so position and rotation are relative to the chosen parent.
		obj.transform.localRotation = Quaternion.identity;

		// コンテナの作成
		obj.AddComponent<MapEffectParticle>();
		MapEffectParticle cont = obj.GetComponent<MapEffectParticle>();
		if(cont != null)
		{
			// The layer enum's integer value becomes the sorting order. For example, a layer whose
			// value is 3 draws with order 3 on the object and on its direct children.
			cont.changeSortingOrder((int)layer);

			// With existTime 0 no timer starts, and the effect lives until deleteParticle runs or
			// the manager is destroyed.
			if(existTime > 0f)
			{
				cont.setExistTime(existTime);
			}
			if(_id >= 0)
			{
				cont.setId(_id);
			}
		}

		// リストに登録
		list.Add(cont);
		return cont;
	}

	/// <summary>
	/// パーティクルを作成
	/// </summary>
	/// <param name="name">出力するパーティクルの名前</param>
	/// <param name="position">生成位置</param>
	/// <param name="layer">レイヤー指定。</param>
	/// <param name="existTime">パーティクルが残っている秒数</param>
	public MapEffectParticle createParticle(string name, Vector3 position, MapDefine.RenderLayer layer, float existTime = 0f)
	{
		// -1は無指定ID
		return createParticle(-1, name, position, layer, existTime);
	}

	/// <summary>
	/// パーティクルの削除
	/// </summary>
	/// <param name="mep">渡されたパーティクルの時間を0に。次のアップデートで消える</param>
	public void deleteParticle(MapEffectParticle mep)
	{
		if(mep == null){ return;}

		// 時間消費
		mep.setExistTime(0.0f);
	}

	/// <summary>
	/// パーティクルの削除
	/// </summary>
	/// <param name="_id">削除するパーティクルのID</param>
	public void deleteParticle(int _id)
	{
		// Negative IDs mark effects created without an ID, so they cannot be deleted this way.
		if(_id < 0) { return;}

		// リストから検索
		foreach (var item in list)
		{
			if(item == null){ continue;}
			
			if(item.pId == _id)
			{
				// 時間消費
				deleteParticle(item);
				// When several effects share an ID, only the first one in the list is deleted.
				break;
			}
			
		}
	}
}
