/*
 * Plays an evasion effect around a MyImageText: its first two images slide apart and fade out,
 * while a newly created sprite grows in and later fades out. All sub animations are created at the
 * first start and kept in animes. The effect ends once none of them is playing, and clear deletes
 * them through MapAnimeManager. The sprite's scale runs from 0 to EVASION_IN_TIME, the slides from
 * 200 to 400 after their delay, and the sprite's fade from 400 to 600.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapAnimeEffEvasion : MapAnimeBase
{
    const uint SLIDE_OUT_TIME = 200;
    const uint DELAY_SLIDE_OUT_TIME = 200;
    const uint EVASION_IN_TIME = 200;
    const uint EVASION_OUT_DELAY_TIME = 400;
    const uint EVASION_OUT_TIME = 200;

    protected List<MapAnimeBase> animes;
    protected MyImageText icons;

    public MapAnimeEffEvasion() { }


    public override void initialize(GameObject obj, bool fAuto = true)
    {
        // A new list is made on each initialize, before the base call.
        animes = new List<MapAnimeBase>();
        base.initialize(obj, fAuto);
    }

    public override void clear()
    {
        if (animes != null)
        {
            int count = animes.Count;

            for (int i = count - 1; i >= 0; --i)
            {
                MapAnimeManager.deleteMapAnimeObject(animes[i]);
            }

            animes.Clear();
        }

        base.clear();
    }

    public void setAnimeInfo(MyImageText _icons)
    {
        icons = _icons;
    }

    public override void onStartPlaying(bool fFirst)
    {
        if (fFirst == true)
        {
            MapAnimeBase anime = null;
            if (icons != null)
            {
                // 1枚目の装飾スライド移動.
                anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveDelete>(icons.getImage(0).gameObject, false);
                if (anime != null)
                {
                    ((MapAnimeMoveDelete)anime).setAnimeInfo(new Vector3(0.0f, 1.0f, 0.0f), SLIDE_OUT_TIME, MapAnimeDefine.DeleteType.FadeOut);
                    anime.play(1, DELAY_SLIDE_OUT_TIME);
                }
                // Null results are still added; onLoopPlaying skips them.
                animes.Add(anime);

                // 2枚目の装飾スライド移動.
                anime = MapAnimeManager.createMapAnimeObject<MapAnimeMoveDelete>(icons.getImage(1).gameObject, false);
                if (anime != null)
                {
                    ((MapAnimeMoveDelete)anime).setAnimeInfo(new Vector3(0.0f, -1.0f, 0.0f), SLIDE_OUT_TIME, MapAnimeDefine.DeleteType.FadeOut);
                    anime.play(1, DELAY_SLIDE_OUT_TIME);
                }
                animes.Add(anime);

                // 回避画像の生成.
                MyImageBase evasion_image = MySpriteRenderer.createInstance(MapEvEffectIcon.effectAtlasSet, "MapEventGetText" + String.Format("{0:D4}", (int)MapAnimeDefine.EffectIconType.Evasion), 0, 0);
                if (evasion_image != null)
                {
                    evasion_image.setDepth(icons.viewDepth + 2);
                    // The sprite starts at zero scale under the same parent as icons, so the scale
                    // animation is what makes it appear.
                    evasion_image.setLocalScale(Vector3.zero);
                    MyUtils.setRelationShip(icons.gObjTrans.parent, evasion_image.gameObject.transform);

                    // 回避画像の拡縮アニメ.
                    anime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(evasion_image.gameObject, false);
                    if (anime != null)
                    {
                        ((MapAnimeScale)anime).setAnimeInfo(new Vector3(1.0f, 1.0f, 1.0f), EVASION_IN_TIME);
                        anime.play(1);
                    }
                    animes.Add(anime);

                    // 回避画像の透明度アニメ.
                    anime = MapAnimeManager.createMapAnimeObject<MapAnimeColor>(evasion_image.gameObject, true);
                    if (anime != null)
                    {
                        ((MapAnimeColor)anime).setAnimeInfo(new Color(-1.0f, -1.0f, -1.0f, 1.0f), new Color(-1.0f, -1.0f, -1.0f, 0.0f), EVASION_OUT_TIME, true);
                        anime.play(1, EVASION_OUT_DELAY_TIME);
                    }
                    animes.Add(anime);
                }

            }

            // Set even without icons; animes is then empty and the effect ends on its first tick.
            this.loopCount = 1;
        }
    }

    public override void onEndPlaying(bool fEnd)
    {
    }

    public override bool onLoopPlaying(uint localLapsedTime)
    {
        if (animes == null)
        {
            return true;
        }

        if (animes.Count < 0)
        {
            return true;
        }

        foreach (var mapAnimeBase in animes)
        {
            if (mapAnimeBase == null)
            {
                continue;
            }

            if (mapAnimeBase.isPlay())
            {
                return false;
            }
        }

        return true;
    }
}
