/*
 * Plays a skill cut-in as a string-keyed phase machine that ProcPhase advances once per frame from
 * Update. Awake caches the child parts and parks the phase at end, so nothing moves until Play
 * sets init. SetCardInfo should come first, because Initialize reads the attribute and
 * SetCharacterImage reads the card id. From init the sequence loads the image, slides the lines
 * in, fades the character in, shows the title with a sound, holds briefly and fades everything out
 * back to end. Callers can poll that end through GetPhase. The shared waitTime is zeroed at each
 * timed hand-off.
 */
using System.Collections;
using UnityEngine;
using Sugoroku.Card;

public class SkillCutinEffect : MonoBehaviour
{
    // フェーズキー
    public const string PHASE_INIT          = "init";
    public const string PHASE_LOAD_IMAGE    = "load_image";
    public const string PHASE_LINE_IN_INIT  = "line_in_init";
    public const string PHASE_LINE_IN       = "line_in";
    public const string PHASE_CHARA_IN_INIT = "chara_in_init";
    public const string PHASE_CHARA_IN      = "chara_in";
    public const string PHASE_TITLE_IN_INIT = "title_in_init";
    public const string PHASE_TITLE_IN      = "title_in";
    public const string PHASE_WAIT          = "wait";
    public const string PHASE_OUT_INIT      = "out_init";
    public const string PHASE_OUT           = "out";
    public const string PHASE_END           = "end";
    // 演出時間
    protected const float LINE_IN_TIME  = 0.6f;
    protected const float CHARA_IN_TIME = 0.3f;
    protected const float TITLE_IN_TIME = 0.5f;
    protected const float WAIT_TIME     = 0.2f;
    protected const float OUT_TIME      = 0.3f;
    /// <summary>
    /// EFFECT_TIME only drives the effect lines, which keep moving linearly after the 0.1 s line-in
    /// wait has already handed over.
    /// </summary>
    protected const float EFFECT_TIME   = 0.8f;

    // 背景ライン
    protected GameObject goLineUp;
    protected GameObject goLineBottom;

    // キャラクター
    protected GameObject goCharacter;

    // 背景
    protected GameObject goBackground;

    // 技名画像
    protected GameObject goTitle;

    // タイトル背景エフェクト
    protected GameObject goTitleEffect;

    // ライン時のエフェクト
    protected GameObject goLineUpEffect;
    protected GameObject goLineBottomEffect;

    /// <summary>
    /// Component handles fetched once in Awake. The character is a UI2DSprite so SetCharacterImage
    /// can give it a Sprite built at runtime.
    /// </summary>
    protected UISprite cLineUp;
    protected UISprite cLineBottom;
    protected UI2DSprite cCharacter;
    protected UISprite cBackground;
    protected UISprite cTitle;
    protected UISprite cTitleEffect;

    // フェーズ名
    protected string phase;
    // 待機時間
    protected float waitTime;
    // スケールサイズ
    protected float rootScale;

    // カードID
    protected int cardId;
    // 属性
    protected int attribute;
    // スキルタイプ
    protected BtlDefine.GRAPHIC_ID skillType;

    protected virtual void Awake()
    {
        // スケール取得
        GameObject goRoot = GameObject.Find("UI Root");
        // Only the x scale is read, and it is used as one factor for every iTween x target in
        // ProcPhase.
        rootScale = goRoot.transform.localScale.x;

        goLineUp            = gameObject.transform.Find("LineUp").gameObject;
        cLineUp             = goLineUp.GetComponent<UISprite>();
        goLineBottom        = gameObject.transform.Find("LineBottom").gameObject;
        cLineBottom         = goLineBottom.GetComponent<UISprite>();
        goLineUpEffect      = gameObject.transform.Find("LineUpEffect").gameObject;
        goLineBottomEffect  = gameObject.transform.Find("LineBottomEffect").gameObject;

        goCharacter = gameObject.transform.Find("Character").gameObject;
        cCharacter  = goCharacter.GetComponent<UI2DSprite>();

        goBackground = gameObject.transform.Find("Background").gameObject;
        cBackground = goBackground.GetComponent<UISprite>();

        goTitle     = gameObject.transform.Find("Title").gameObject;
        cTitle      = goTitle.GetComponent<UISprite>();

        goTitleEffect   = gameObject.transform.Find("TitleEffect").gameObject;
        cTitleEffect    = goTitleEffect.GetComponent<UISprite>();

        waitTime    = 0.0f;
        // Starting at end keeps ProcPhase idle until Play.
        phase       = PHASE_END;
    }

    void Start()
    {
        // Puts every part in its start pose before the first Play, so the cut-in stays hidden
        // right after spawning.
        Initialize();
    }

    void Update()
    {
        ProcPhase();
    }

    public static SkillCutinEffect createInstance()
    {
        // 既存のゲームオブジェクトから複製するといいですです
        GameObject original = MyUtils.loadResourcePrefab("Btl/Effect/SkillCutinEffect", "Prefab");
        // A null prefab gives a null return, so callers must check before calling SetCardInfo or
        // Play.
        if (original == null) return null;

        // Parented under UI Root with its scale reset to one, so its layout uses the UI's units.
        original.transform.parent = GameObject.Find("UI Root").transform;
        original.transform.localScale = new Vector3(1, 1, 1);
        return original.GetComponent<SkillCutinEffect>();
    }

    public string GetPhase()
    {
        return phase;
    }

    // カード情報を設定
    public void SetCardInfo(int id, int attr, int type = 0)
    {
        cardId = id;
        attribute = attr;
        // type is cast directly. The default 0 selects the plain cut-in sound in the title phase.
        skillType = (BtlDefine.GRAPHIC_ID)type;
    }

    // 演出開始
    public void Play()
    {
        // Play can also be called mid-sequence, and the next ProcPhase call restarts from init.
        waitTime    = 0.0f;
        phase       = PHASE_INIT;
    }

    // 初期化
    protected virtual void Initialize()
    {
        // 線
        goLineUp.transform.localPosition        = new Vector3(1000, 50, -2);
        cLineUp.alpha                           = 1.0f;
        // The upper line starts at x 1000 and the lower at x -1000, so they enter from opposite
        // sides.
        goLineBottom.transform.localPosition    = new Vector3(-1000, -180, -2);
        cLineBottom.alpha                       = 1.0f;

        // エフェクト線
        goLineUpEffect.transform.localPosition      = new Vector3(400, 50, -50);
        // The effect lines sit in front at z -50 and are re-activated on every run.
        goLineBottomEffect.transform.localPosition  = new Vector3(-400, -180, -50);
        goLineUpEffect.SetActive(true);
        goLineBottomEffect.SetActive(true);
            
        // キャラクター
        goCharacter.transform.localPosition = new Vector3(250, -440, 0);
        // Character, background, title and title effect all start transparent, and later phases
        // fade them in.
        cCharacter.alpha                    = 0.0f;

        // 背景
        cBackground.alpha   = 0.0f;
        // Example: attribute 3 selects sprite skill_3. SetCharacterImage overrides this for a
        // negative card id.
        cBackground.spriteName = "skill_" + attribute.ToString();

        // 技名
        cTitle.alpha                = 0.0f;
        // Reset to scale 1 because TITLE_IN_INIT grows it to 1.5 on each run.
        goTitleEffect.transform.localScale = new Vector3(1, 1, 1);
        cTitleEffect.alpha          = 0.0f;
    }

    // フェーズ処理
    protected virtual void ProcPhase()
    {
        // 初期化
        if( phase == PHASE_INIT ) {
            Initialize();
            // The phase is set before the coroutine starts because StartCoroutine runs it up to
            // its first yield at once, and it sets LINE_IN_INIT itself. In the other order
            // LOAD_IMAGE would overwrite that, and the sequence would stall.
            phase = PHASE_LOAD_IMAGE;
            StartCoroutine( SetCharacterImage() );

        // 線演出初期化 (左右から入ってくる感じ)
        } else if( phase == PHASE_LINE_IN_INIT ) {
            // Targets are x values multiplied by rootScale. Example: with rootScale 0.5, the upper
            // line heads to x 200 over 0.6 s.
            iTween.MoveTo( goLineUp, iTween.Hash("x",    400f * rootScale, "time", LINE_IN_TIME));
            iTween.MoveTo( goLineBottom, iTween.Hash("x", -400f * rootScale, "time", LINE_IN_TIME));

            // エフェクト線
            iTween.MoveTo( goLineUpEffect, iTween.Hash("x",    -300f * rootScale, "time", EFFECT_TIME, "easetype", iTween.EaseType.linear));
            // The effect lines travel against the main lines, linearly over 0.8 s, so they outlast
            // the line phase.
            iTween.MoveTo( goLineBottomEffect, iTween.Hash("x", 300f * rootScale, "time", EFFECT_TIME, "easetype", iTween.EaseType.linear));

            waitTime    = 0.0f;
            phase       = PHASE_LINE_IN;

        // 線演出
        } else if( phase == PHASE_LINE_IN ) {
            // Only 0.1 s is waited here, not LINE_IN_TIME, so the character starts while the lines
            // are still moving.
            waitTime += Time.deltaTime;

            if( waitTime >= 0.1f ) {
                waitTime    = 0.0f;
                phase       = PHASE_CHARA_IN_INIT;
            }

        // キャラ演出初期化
        } else if( phase == PHASE_CHARA_IN_INIT ) {
            // waitTime needs no reset here because LINE_IN zeroed it when it handed over.
            iTween.MoveTo( goCharacter, iTween.Hash("x", 160f * rootScale, "time", CHARA_IN_TIME));

            phase = PHASE_CHARA_IN;
            
        // キャラ演出
        } else if( phase == PHASE_CHARA_IN ) {
            waitTime += Time.deltaTime;

            // フェードイン
            float fAlpha = 1.0f * (waitTime / CHARA_IN_TIME);
            cCharacter.alpha    = fAlpha;
            cBackground.alpha   = fAlpha;

            if( waitTime >= CHARA_IN_TIME ) {
                waitTime = 0.0f;
                phase = PHASE_TITLE_IN_INIT;
            }
            
        // 技名演出初期化
        } else if( phase == PHASE_TITLE_IN_INIT ) {
            // The title appears at once. The sound depends on skillType: 1 to 12 plays CRITICAL_0,
            // 13 to 15 plays CRITICAL_EX12, 0 plays CUTIN, and any other value, negatives
            // included, plays CRITICAL_BOSS. So type 14 plays CRITICAL_EX12.
            cTitle.alpha        = 1.0f;

            // 背景エフェクト表示
            cTitleEffect.alpha      = 1.0f;
            // The title effect grows from the scale 1 set in Initialize to 1.5 while TITLE_IN
            // fades it out.
            iTween.ScaleTo( goTitleEffect, iTween.Hash("x", 1.5f, "y", 1.5f, "time", TITLE_IN_TIME));

            // スキル攻撃か判定
            if( 1 <= (int)skillType && (int)skillType <= 12 ) {
                // 通常
                SoundPlayer.playSoundSE((SoundDefine.SE)SoundDefine.SE.CRITICAL_0, true, false, false);
            } else if( 13 <= (int)skillType && (int)skillType <= 15 ) {
                // 超激情
                SoundPlayer.playSoundSE((SoundDefine.SE)SoundDefine.SE.CRITICAL_EX12, true, false, false);
            } else if( (int)skillType == 0 ) {
                // 通常
                SoundPlayer.playSoundSE((SoundDefine.SE)SoundDefine.SE.CUTIN, true, false, false);
            } else {
                // ボス
                SoundPlayer.playSoundSE((SoundDefine.SE)SoundDefine.SE.CRITICAL_BOSS, true, false, false);
            }

            phase = PHASE_TITLE_IN;
            
        // 技名演出
        } else if( phase == PHASE_TITLE_IN ) {
            waitTime += Time.deltaTime;

            // 技名の背景エフェクトフェードアウト
            float fAlpha = 1.0f - 1.0f * (waitTime / TITLE_IN_TIME);
            cTitleEffect.alpha = fAlpha;

            if( waitTime >= TITLE_IN_TIME ) {
                waitTime = 0.0f;
                phase = PHASE_WAIT;
            }
            
        // 演出待機
        } else if( phase == PHASE_WAIT ) {
            waitTime += Time.deltaTime;

            // A 0.2 s hold with everything shown, before the exit starts.
            if( waitTime >= WAIT_TIME ) {
                waitTime = 0.0f;
                phase = PHASE_OUT_INIT;
            }
            
        // 消滅演出初期化
        } else if( phase == PHASE_OUT_INIT ) {
            iTween.MoveTo( goLineUp, iTween.Hash("x",    -200f * rootScale, "time", OUT_TIME));
            iTween.MoveTo( goLineBottom, iTween.Hash("x", 200f * rootScale, "time", OUT_TIME));
            // The character leaves 0.1 s after the lines, moving to x 70 times rootScale while
            // PHASE_OUT fades it.
            iTween.MoveTo( goCharacter, iTween.Hash("x", 70f * rootScale, "time", OUT_TIME, "delay", 0.1f));

            phase = PHASE_OUT;
            
        // 消滅演出
        } else if( phase == PHASE_OUT ) {
            waitTime += Time.deltaTime;

            // フェードアウト
            float fAlpha = 1.0f - 1.0f * (waitTime / OUT_TIME);
            // All five visible parts share one alpha that reaches zero at OUT_TIME; for example,
            // it is 0.5 at 0.15 s. The title effect is left out because TITLE_IN already faded it
            // to zero.
            cLineUp.alpha           = fAlpha;
            cLineBottom.alpha       = fAlpha;
            cCharacter.alpha        = fAlpha;
            cBackground.alpha       = fAlpha;
            cTitle.alpha            = fAlpha;

            if( waitTime >= OUT_TIME ) {
                waitTime = 0.0f;
                // At end, ProcPhase does nothing more until the next Play.
                phase = PHASE_END;
            }
        }
    }

    // キャラクター画像設定
    protected IEnumerator SetCharacterImage()
    {
        Texture2D cardTexture2D;
        // カード画像も技名も用意されていない場合
        if (cardId < 0)
        {
            // A negative card id falls back to the bundled bonus_chara02 image and shows it whole.
            cardTexture2D = Instantiate(Resources.Load("Image/MapBtlCommon/bonus_chara02")) as Texture2D;
        }
        else
        {
            cardTexture2D = CardUtility.LoadCharacterImage(cardId);
        }

        // カード画像も技名も用意されていない場合
        if (cardId < 0)
        {
            // In both branches the pivot (0,0) is the bottom-left corner and 100 pixels make one
            // unit.
            var cardSprite = Sprite.Create(cardTexture2D, new Rect( 0, 0, cardTexture2D.width, cardTexture2D.height), new Vector2(0, 0), 100, 1, SpriteMeshType.FullRect);
            cCharacter.sprite2D = cardSprite;
            cCharacter.MakePixelPerfect();
        }
        else
        {
            // Card images are cropped to a 660 by 234 strip starting 838 pixels up from the bottom
            // edge, because Sprite rects count from the bottom-left. The widget is then forced to
            // that size.
            var cardSprite = Sprite.Create(cardTexture2D, new Rect( 0, 838, 660, 234 ), new Vector2(0, 0), 100, 1, SpriteMeshType.FullRect);
            cCharacter.sprite2D = cardSprite;
            cCharacter.MakePixelPerfect();
            cCharacter.width    = 660;
            cCharacter.height   = 234;

            cCharacter.gameObject.transform.localPosition = new Vector3(
                cCharacter.gameObject.transform.localPosition.x, -64, cCharacter.gameObject.transform.localPosition.z);
        }

        // カード画像も技名も用意されていない場合
        if (cardId < 0)
        {
            cCharacter.gameObject.transform.localPosition = new Vector3(cCharacter.gameObject.transform.localPosition.x, -64, cCharacter.gameObject.transform.localPosition.z);
            // These replace the attribute background set by Initialize, which ran just before this
            // coroutine in PHASE_INIT.
            cBackground.spriteName = "bonus_cbg03";
            cTitle.spriteName = "bigskillcut";
            cTitleEffect.spriteName = "bigskillcut_bgi";
        }

        // ローカルの破棄
        cardTexture2D = null;

        // Everything above runs synchronously inside StartCoroutine, so the line phase begins on
        // the next ProcPhase call.
        phase = PHASE_LINE_IN_INIT;
        yield return null;
    }
}
