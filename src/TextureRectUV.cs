/*
 * Holds a pixel rectangle on a texture and turns it into quad UVs or a sprite Rect. Offsets passed
 * to getUV and getCutRect step in whole cells of the rectangle's own size, so one rectangle can
 * address every frame of an evenly spaced sheet. Both outputs are inset by 2 pixels on each side.
 */
using UnityEngine;
using System;

/// <summary>
/// UV計算用
/// </summary>
[Serializable]
public class TextureRectUV
{
    [SerializeField]
    private int x = 0;
    [SerializeField]
    private int y = 0;
    [SerializeField]
    private int w = 0;
    [SerializeField]
    private int h = 0;

    public TextureRectUV(int _x, int _y, int _w, int _h)
    {
        x = _x;
        y = _y;
        w = _w;
        h = _h;
    }

    public int getX()
    {
        return x;
    }
    public int getY()
    {
        return y;
    }
    public int getWidth()
    {
        return w;
    }
    public int getHeight()
    {
        return h;
    }

    //--------------------------------------------------------
    public Vector2[] getUV( Texture2D tex )
    {
        return getUV (tex, x, y, w, h);
    }
    public Vector2[] getUV(Texture2D tex, int xOffset, int yOffset)
    {
        // Offsets move in whole cells, so x=0, w=64 and xOffset=2 start the cell at pixel 128.
        return getUV (tex, x+w*xOffset, y+h*yOffset, w, h);
    }

    /// <summary>
    /// テクスチャから指定位置のUVを生成
    /// </summary>
    /// <param name="tex">Tex.</param>
    /// <param name="_x">_x.</param>
    /// <param name="_y">_y.</param>
    /// <param name="_w">_w.</param>
    /// <param name="_h">_h.</param>
    public static Vector2[] getUV( Texture2D tex, int _x, int _y, int _w, int _h )
    {
        if (tex == null) return null;
        // A null texture or an empty size gives null, and callers such as MapQuadMesh then keep
        // their old UVs.
        if (_w <= 0 || _h <= 0) return null;

        int tw = tex.width;
        int th = tex.height;

        // The rectangle is clipped to the texture, for example _x=-10 with _w=64 becomes _x=0 with
        // _w=54.
        if (_x < 0)
        {
            _w = _w + _x;
            _x = 0;
        }
        if (_y < 0)
        {
            _h = _h + _y;
            _y = 0;
        }

        if (_x + _w > tw)
        {
            _w = tw - _x;
        }
        if (_y + _h > th)
        {
            _h = th - _y;
        }

        // 端点から少しずらす
        _x += 2;
        // For a 256 by 256 texture and the rectangle 0,0,64,64 this gives pixels 2 to 62, so left
        // and down are 2/256 and right and up are 62/256.
        _y += 2;
        _w -= 4;
        _h -= 4;

        Vector2[] uv = new Vector2[4];

        float left = (float)(_x) / tw;
        float up = (float)(_y + _h) / th;
        float right = (float)(_x + _w) / tw;
        // The rectangle's y value maps to the lower UV edge, since UV v grows upward in Unity.
        float down = (float)(_y) / th;

        // The order matches the quad vertices in MapQuadMesh: top-left, top-right, bottom-left,
        // bottom-right.
        uv[0] = new Vector2(left, up);
        uv[1] = new Vector2(right, up);
        uv[2] = new Vector2(left, down);
        uv[3] = new Vector2(right, down);

        return uv;
    }

    //------------------------------------------------------
    public Rect getCutRect()
    {
        return getCutRect (0, 0);
    }

    /// <summary>
    /// テクスチャのRect部分返す
    /// </summary>
    public Rect getCutRect(int xOffset, int yOffset)
    {
        // Uses the same 2-pixel inset as getUV but no clipping, so x=0, w=64 and xOffset=1 give
        // Rect(66, y+2, 60, h-4).
        return new Rect (x + w * xOffset + 2, y + h * yOffset + 2, w-4, h-4);
    }
}
