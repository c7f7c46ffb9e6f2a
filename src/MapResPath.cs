/*
 * Maps resource categories to folder prefixes and loads sprites, textures and prefabs through
 * Unity's Resources API. A single shared instance is made by create and dropped by release. init
 * fills one path table for images and one for prefabs, each indexed by its enum value. Every path
 * method prepends the table entry for the kind to the file name, and the load methods pass the
 * result on.
 */
using UnityEngine;

/// <summary>
/// マップシステムが参照するリソースアクセスラップ
/// </summary>
public class MapResPath
{
    /// <summary>
    /// 画像リソースカテゴリ
    /// </summary>
    public enum ImageKind : byte
    {
        /// <summary>
        /// Each value is an index into the image path table built in init, so the order here must
        /// match that table, and Max sets its length of seven.
        /// </summary>
        Def = 0,
        Roulette,
        Slot,
        Chara,
        Enemy,
        AnimatorAsset,
        CharaActor01,
        Max,
    }

    /// <summary>
    /// プレハブカテゴリ
    /// </summary>
    public enum PrefabKind : byte
    {
        /// <summary>
        /// Values index the prefab path table in init in the same order, with Max as its length.
        /// </summary>
        Def = 0,
        Chara,
        UI,
        Effect,
        EffectBonus,
        Particle,
        ParticleEnv,
        Max,
    }


    /// <summary>
    /// Null until create runs and again after release, so callers must call create first.
    /// </summary>
    public static MapResPath instance = null;

    /// <summary>
    /// A second call while an instance exists keeps the existing one and its tables.
    /// </summary>
    public static void create()
    {
        if (instance == null)
        {
            instance = new MapResPath();
            instance.init();
        }
    }

    /// <summary>
    /// The instance is cleared and then dropped, so the next create builds fresh tables.
    /// </summary>
    public static void release()
    {
        if (instance != null)
        {
            instance.clear();
            instance = null;
        }
    }

    private string[] strPathForImage = null;
    private string[] strPathForPrefab = null;

    private void init()
    {
        // Entry order follows ImageKind, for example ImageKind.Slot at index 2 maps to
        // "Image/Map/Slot/".
        strPathForImage = new string[(int)ImageKind.Max]{
            "Image/Map/",
            "Image/Roulette/",
            "Image/Map/Slot/",
            "Image/Map/Chara/",
            "Image/Map/MapEnemy/",
            "Image/Map/Animator/",
            "Image/Map/Chara/Actor01/",
        };

        strPathForPrefab = new string[(int)PrefabKind.Max]{
            "Map/",
            "Map/Chara/",
            "Map/UI/",
            "Map/EventEffect/",
            "Map/EventEffect/Bonus/",
            "Map/Particle/",
            "Map/Particle/Env/",
        };
    }

    /// <summary>
    /// Only the image table is cleared here; release discards the whole instance right after.
    /// </summary>
    private void clear()
    {
        strPathForImage = null;
    }

    /// <summary>
    /// ｶﾃｺﾞﾘからの画像ﾌｧｲﾙﾊﾟｽ
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="kind"></param>
    /// <returns></returns>
    public string getImageFilePath(string fileName, ImageKind kind)
    {
        // kind must be below Max, since Max equals the table length; for example "icon" with Chara
        // gives "Image/Map/Chara/icon".
        return strPathForImage[(int)kind] + fileName;
    }

    /// <summary>
    /// ｶﾃｺﾞﾘからの画像ﾌｧｲﾙﾊﾟｽ(ID付き)
    /// </summary>
    /// <returns></returns>
    public string getImageFilePath(string fileName, int id, string format, ImageKind kind)
    {
        // The id is formatted with the given .NET format string, so "enemy_" with id 5 and format
        // "D3" under Enemy gives "Image/Map/MapEnemy/enemy_005".
        return strPathForImage[(int)kind] + fileName + id.ToString(format);
    }

    /// <summary>
    /// スプライト追加
    /// </summary>
    /// <param name="gObj"></param>
    /// <param name="fileName"></param>
    /// <param name="spriteName"></param>
    /// <returns></returns>
    public Sprite[] addSpriteRenderComponent(GameObject gObj, string fileName, string spriteName, ImageKind kind = ImageKind.Def)
    {
        string path = getImageFilePath(fileName, kind);
        return MyUtils.addSpriteRenderComponent(gObj, path, spriteName);
    }
    public Sprite[] addSpriteRenderComponent(GameObject gObj, string fileName, int spriteId, ImageKind kind = ImageKind.Def)
    {
        // The sprite name is the file name plus an underscore and the id, for example "coin" with
        // id 3 gives "coin_3".
        return addSpriteRenderComponent(gObj, fileName, fileName + "_" + spriteId, kind);
    }

    /// <summary>
    /// ｶﾃｺﾞﾘからのスプライトロード
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="kind"></param>
    /// <returns></returns>
    public Sprite[] loadSprites(string fileName, ImageKind kind = ImageKind.Def)
    {
        string path = getImageFilePath(fileName, kind);
        // Returns every sprite found at the resolved Resources path, for example all slices of a
        // sliced sheet.
        return Resources.LoadAll<Sprite>(path);
    }

    /// <summary>
    /// ｶﾃｺﾞﾘからのテクスチャロード
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="kind"></param>
    /// <returns></returns>
    public Texture2D loadTexture(string fileName, ImageKind kind = ImageKind.Def)
    {
        string path = getImageFilePath(fileName, kind);
        return Resources.Load<Texture2D>(path);
    }

    /// <summary>
    /// ｶﾃｺﾞﾘからのﾌﾟﾚﾊﾌﾞﾌｧｲﾙﾊﾟｽを返す
    /// </summary>
    /// <returns></returns>
    public string getPrefabFilePath(string fileName, PrefabKind kind)
    {
        // Same indexing rule as the image paths, for example "hud" with UI gives "Map/UI/hud".
        return strPathForPrefab[(int)kind] + fileName;
    }

    /// <summary>
    /// ｶﾃｺﾞﾘからのﾌﾟﾚﾊﾌﾞﾌｧｲﾙﾊﾟｽを返す(ID付き)
    /// </summary>
    /// <returns></returns>
    public string getPrefabFilePath(string fileName, int id, string format, PrefabKind kind)
    {
        return strPathForPrefab[(int)kind] + fileName + id.ToString(format);
    }

    /// <summary>
    /// ｶﾃｺﾞﾘからのﾌﾟﾚﾊﾌﾞのロード
    /// </summary>
    /// <returns></returns>
    public GameObject loadPrefab(string fileName, PrefabKind kind = PrefabKind.Def)
    {
        string strPath = getPrefabFilePath(fileName, kind);
        // The path is built from the prefab table and then handed to MyUtils together with the
        // fixed string "Prefab".
        return MyUtils.loadResourcePrefab(strPath, "Prefab");
    }
}
