/*
 * Shows a single map-event icon that pops in, holds and then leaves, optionally ending in a shine
 * burst. A factory loads the prefab and stores depth, color and icon type through initialize, and
 * Start later builds the icon image from the shared static atlas using that type.
 * playEffectAnimation chains three phase methods, each of which queues animations into
 * effectPlayList and returns its length, and sums those lengths into totalEffectPlayTime. When the
 * icon type has a shine set, the leave phase schedules OnPlayShine, which spawns a MapEvGetBomb
 * that this object keeps, waits on in isPlaying and destroys along with itself.
 */
using System;
using UnityEngine;



/// <summary>
/// マップのアイコン付きイベントエフェクトクラス
/// </summary>
public class MapEvEffectIcon : MapEvEffect
{
    #region 定数・列挙

    /// <summary>
    /// Phase lengths in the same units as the animation durations and delays; the default run is
    /// 200 + 800 + 400 = 1400 in total.
    /// </summary>
    public const uint EFF_POPUP_TIME = 200;
    public const uint EFF_POPUP_SLIDE_TIME = 200;
    public const uint EFF_VIEW_TIME = 800;
    public const uint EFF_FADEOUT_TIME = 400;


    #endregion

    #region メンバ変数

    protected MyImageText icon;
    [SerializeField]
    protected int depth;
    [SerializeField]
    protected Color color;

    /// <summary>
    /// Burst spawned by OnPlayShine; it is held here, so OnDestroy destroys its GameObject and
    /// isPlaying keeps reporting true while it still plays.
    /// </summary>
    protected MapEvGetBomb bomb = null;

    /// <summary>アイコン種別</summary>
    [SerializeField]
    protected MapAnimeDefine.EffectIconType iconType = MapAnimeDefine.EffectIconType.None;


    #endregion

    #region 変数プロパティ

    /// <summary>
    /// Static, so every icon shares one sprite sheet; Start loads it only while spriteSheet is
    /// still null.
    /// </summary>
    public static AtlasSet effectAtlasSet = new AtlasSet();

    #endregion


    #region public関数

    protected override void Start()
    {
        base.Start();

        if (effectAtlasSet.spriteSheet == null)
        {
            effectAtlasSet.spriteSheet = MapResPath.instance.loadSprites("MapEventEffect", MapResPath.ImageKind.Def);
        }

        // The icon must exist before attachViewSprite, which attaches its sprite to it; the depth
        // used here is the one stored by initialize, since the factory runs before Start.
        icon = MyImageText.createInstance(0f, 0f, depth, null, GraphicsDefine.Anchor.Center);
        icon.setParent(gameObject);
        attachViewSprite();
        icon.setPosition(0, 0, GraphicsDefine.Anchor.None);
    }

    protected override void OnDestroy()
    {
        if(bomb != null)
        {
            GameObject.Destroy(bomb.gameObject);
            bomb = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// インスタンス生成
    /// </summary>
    public static MapEvEffectIcon createIntstance(Vector3 position, int depth, Color color, MapAnimeDefine.EffectIconType type = MapAnimeDefine.EffectIconType.None)
    {
        GameObject prefab = MapResPath.instance.loadPrefab("MapEvEffectIcon", MapResPath.PrefabKind.Effect);
        MapEvEffectIcon ret = null;
        if (prefab != null)
        {
            // The object is positioned and initialized right away, before its Start runs, so the
            // fields Start reads are already set.
            prefab.transform.localPosition = position;
            ret = prefab.GetComponent<MapEvEffectIcon>();
            ret.initialize(depth, color, type);
        }
        return ret;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected void initialize(int _depth, Color _color, MapAnimeDefine.EffectIconType type)
    {
        depth = _depth;
        color = _color;
        iconType = type;
    }

    /// <summary>
    /// Builds the sprite name from the numeric icon type as four zero-padded digits, so type 7
    /// gives MapEventGetText0007. Types of 200 or more are shifted down by 200 first, so 207 also
    /// gives MapEventGetText0007; this rewrites iconType itself, and later shine lookups see the
    /// reduced value.
    /// </summary>
    protected virtual void attachViewSprite()
    {
        // 種別なしなら終了
        if(iconType == MapAnimeDefine.EffectIconType.None)
        {
            return;
        }
        // プレイヤー以下(アーティスト以上)ならちゃんと背景付けます
        if((int)iconType >= 200)
        {
            iconType = iconType - 200;
        }

        string spName = "MapEventGetText" + string.Format("{0:D4}", (int)iconType);
        MySpriteRenderer spRender = MySpriteRenderer.createInstance(effectAtlasSet.getSprite(spName));
        if (spRender != null)
        {
            icon.attachSprite(spRender);
        }
    }

    /// <summary>
    /// 横幅取得
    /// </summary>
    public virtual int getWidth()
    {
        // Scales the icon's width by this object's local x scale and truncates: a width of 120 at
        // scale 0.5 gives 60.
        return (int)(icon.getWidth() * gObjTrans.localScale.x);
    }
    
    /// <summary>
    /// 縦幅取得
    /// </summary>
    public virtual int getHeight()
    {
        return (int)(icon.getHeight() * gObjTrans.localScale.y);
    }

    /// <summary>
    /// アイコンスプライトを返す
    /// </summary>
    public MyImageText getIconSprites()
    {
        return icon;
    }

    /// <summary>
    /// The negative case drops the icon in from 0.4 above while shaking it sideways. The positive
    /// case grows it from scale 0 to 1 while it moves up 0.4, and a second move of -0.2 is delayed
    /// by EFF_POPUP_TIME. Both cases return EFF_POPUP_TIME.
    /// </summary>
    public virtual UInt32 playEffectAnimationAppear(bool fNegative = false)
    {
        if (fNegative)
        {
            // -
            // ダウンに登場

            // 親オブジェクトのスケールを補正
            if (gObjTrans.parent != null)
            {
                Vector3 parentScale = gObjTrans.parent.lossyScale;
                // Cancels the parent's world x scale so the icon keeps its size: a parent scale of
                // 0.5 gives a local scale of 2.
                setScale(1f / parentScale.x);
            }

            float down = 0.4f;

            Vector3 tmpPos = gObjTrans.localPosition;
            // Raises the icon by the same distance the following move brings it back down, so it
            // ends at its original height.
            tmpPos.y += down;
            gObjTrans.localPosition = tmpPos;



            MapAnimeMoveAppear move0 = MapAnimeManager.createMapAnimeObject<MapAnimeMoveAppear>(gameObject, false);
            if (move0 != null)
            {
                move0.setAnimeInfo(new Vector3(0f, -down, 0f), EFF_POPUP_TIME, MapAnimeDefine.DeleteType.Def);
                move0.play(1);
                effectPlayList.Add(move0);
            }

            MapAnimeVibe vibe0 = MapAnimeManager.createMapAnimeObject<MapAnimeVibe>(gameObject, false);
            if (vibe0 != null)
            {
                const float RANGE = 0.1f;
                vibe0.setAnimeInfo(RANGE, EFF_POPUP_TIME, MapAnimeVibe.VibeType.Horizone);
                vibe0.play(3);
                effectPlayList.Add(vibe0);
            }
        }
        else
        {
            // +

            setScale(0f);
            MapAnimeScale scale0 = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(gameObject, false);
            if (scale0 != null)
            {
                scale0.setAnimeInfo(new Vector3(1, 1, 1), EFF_POPUP_TIME);
                scale0.play(1);
                effectPlayList.Add(scale0);
            }

            // 上から降って来る様に見える

            MapAnimeMoveAppear move0 = MapAnimeManager.createMapAnimeObject<MapAnimeMoveAppear>(gameObject, false);
            if (move0 != null)
            {
                move0.setAnimeInfo(new Vector3(0f, 0.4f, 0f), EFF_POPUP_TIME, MapAnimeDefine.DeleteType.Def);
                move0.play(1);
                effectPlayList.Add(move0);
            }

            // 元の位置に戻る
            MapAnimeMove move1 = MapAnimeManager.createMapAnimeObject<MapAnimeMove>(gameObject, false);
            if (move1 != null)
            {
                move1.setAnimeInfo(new Vector3(0f, -0.2f, 0f), EFF_POPUP_TIME);
                move1.play(1, EFF_POPUP_TIME);
                effectPlayList.Add(move1);
            }
        }

        return EFF_POPUP_TIME;
    }

    // 表示
    public virtual UInt32 playEffectAnimationView(bool fNegative = false)
    {
        // Adds no animation; it only reserves a hold time in the total.
        return EFF_VIEW_TIME;
    }

    // 消滅
    public virtual UInt32 playEffectAnimationDisAppear(bool fNegative = false)
    {
        // The delete move starts at 1000, the end of popup 200 plus view 800. Negative icons leave
        // downward, all others upward.
        MapAnimeMoveDelete delete = MapAnimeManager.createMapAnimeObject<MapAnimeMoveDelete>(gameObject, false);
        if (delete != null)
        {
            if (fNegative)
            {
                delete.setAnimeInfo(new Vector3(0f, -1.0f, 0f), EFF_FADEOUT_TIME, MapAnimeDefine.DeleteType.FadeOut);
            }
            else if (!isPlayShine(1000))
            {
                delete.setAnimeInfo(new Vector3(0f, 1.0f, 0f), EFF_FADEOUT_TIME, MapAnimeDefine.DeleteType.FadeOut);
            }
            else
            {
                delete.setAnimeInfo(new Vector3(0f, 1.0f, 0f), 0, MapAnimeDefine.DeleteType.FadeOut);
            }
            delete.play(1, 1000);
            effectPlayList.Add(delete);
        }

        return EFF_FADEOUT_TIME;
    }

    /// <summary>
    /// Returns false without scheduling anything when the icon type has no shine set or the
    /// callback animation can't be created.
    /// </summary>
    protected bool isPlayShine(uint delay)
    {
        MapEventShineSet shineSet = MapEventSetting.Instance.getEventShineSet(iconType);
        if(shineSet == null)
        {
            return false;
        }
        MapAnimeCallBack callbck = MapAnimeManager.createMapAnimeObject<MapAnimeCallBack>(gameObject, false);
        if (callbck == null)
        {
            return false;
        }
        // Schedules the method named OnPlayShine to run after the given delay, with no further
        // start delay.
        callbck.setAnimeInfo("OnPlayShine", delay);
        callbck.play(1, 0);
        effectPlayList.Add(callbck);
        return true;
    }

    /// <summary>
    /// Looks the shine set up again by icon type and does nothing without one. Only the Orb type
    /// passes the player's saved orb count to getTarget; every other type passes 0.
    /// </summary>
    private void OnPlayShine()
    {
        MapEventShineSet shineSet = MapEventSetting.Instance.getEventShineSet(iconType);
        if (shineSet == null)
        {
            return;
        }

        int playerOrb = 0;
        if(iconType == MapAnimeDefine.EffectIconType.Orb)
        {
            playerOrb = SaveManager.Instance.sugorokudata.data.Item.Orb;
        }
        
        bomb = MapEvGetBomb.createInstance(gObjTrans, shineSet.getTarget(playerOrb), shineSet.getColor());
        bomb.playEffectAnimation();
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    public override void playEffectAnimation(bool fNegative = false)
    {
        // Does nothing before Start has created the icon, and does nothing while effectPlayList is
        // non-null, which is treated as already playing.
        if (icon == null) return;

        // 再生中なら戻る
        if (effectPlayList != null) return;

        // Must run before the phase methods, which add to effectPlayList without checking it for
        // null.
        base.playEffectAnimation(fNegative);

        // Each phase method queues its animations and returns its length, and the lengths are
        // summed: 200 + 800 + 400 = 1400 by default.
        totalEffectPlayTime = 0;
        
        // 登場
        totalEffectPlayTime += playEffectAnimationAppear(fNegative);

        // 表示
        totalEffectPlayTime += playEffectAnimationView(fNegative);

        // 消滅
        totalEffectPlayTime += playEffectAnimationDisAppear(fNegative);
    }

    /// <summary>
    /// Stays true after the base animations finish, as long as the spawned burst is still playing.
    /// </summary>
    public override bool isPlaying()
    {
        if (base.isPlaying())
        {
            return true;
        }

        if (bomb != null)
        {
            return bomb.isPlaying();
        }

        return false;
    }
    
    #endregion 
}
