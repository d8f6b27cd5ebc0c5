/*
 * Estimates the pixel width of a string drawn by a TextMesh without rendering the whole string.
 * Each character's width is measured once by temporarily setting the mesh text to that character
 * and reading the renderer bounds, then cached. The mesh's own text is always restored afterwards.
 * World-unit widths are turned into layout pixels by projecting through the camera in
 * calcAspectLayout and scaling by the layout size. The cache is rebuilt when characterSize or
 * fontSize changes. calcTextMesh must be assigned before any measurement, and calcAspectLayout
 * before CalcWidth or size.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// UILabelなどポンテンションを大きくアタッチすると、フレームレートが落ちてしまうので
/// 横幅計算を軽量化したクラス
/// </summary>
public class TextSize
{
    /// <summary>
    /// Caches per-character widths in TextMesh world units, keyed by char, with boxed float values.
    /// </summary>
    private Hashtable charWidthDict;
    private float characterSizeBuf;
    private int fontSizeBuf;

    private Renderer renderer;  //サイズ計測用
    private TextMesh textMesh;  //計算対象のTextMesh

    //サイズの計算に必要なカメラなど
    public AspectLayout calcAspectLayout { get; set; }

    /// <summary>
    /// 計算対象のTextMesh
    /// </summary>
    public TextMesh calcTextMesh
    {
        get { return textMesh; }
        set
        {
            textMesh = value;
            // Reads the renderer from the assigned mesh, so assigning null throws, and rebuilds
            // the cache for the new mesh.
            renderer = value.renderer;
            ResetCalcTextWidth();
        }
    }

    /// <summary>
    /// サイズを取得。
    /// ピクセル単位
    /// </summary>
    public Vector3 size
    {
        get
        {
            DebugTool.Assert(calcAspectLayout != null, "calcAspectLayout Is Null");
            //dimeの計算
            var start = calcAspectLayout.uiCamera.WorldToViewportPoint(Vector3.zero);
            // Projects the origin and the bounds extent and takes the difference. For example, an
            // extent spanning 0.25 of the viewport with layoutWidth 960 gives 240.
            var end = calcAspectLayout.uiCamera.WorldToViewportPoint(renderer.bounds.size);
            var dime = end - start;
            dime.z = 1;
            dime.x *= calcAspectLayout.layoutWidth;
            dime.y *= calcAspectLayout.layoutHeight;
            return dime;
        }
    }

    public float CalcWidth(string str)
    {
        var calcwidthPoint = CalcTextWidthDict(str);
        var start = calcAspectLayout.uiCamera.WorldToViewportPoint(Vector3.zero);
        var end = calcAspectLayout.uiCamera.WorldToViewportPoint(new Vector3(calcwidthPoint, 0, 0));
        var dime = end - start;
        // Converts the viewport fraction to pixels in the same way as size, but for the summed
        // character width along x only.
        var layoutWidth = dime.x * calcAspectLayout.layoutWidth;
        return layoutWidth;
    }

    public void ResetCalcTextWidthIfNeed()
    {
        // Compares exact values, so any change to character size or font size discards the cache.
        if (characterSizeBuf == textMesh.characterSize &&
            fontSizeBuf == textMesh.fontSize) return;
        ResetCalcTextWidth();
    }
    public void ResetCalcTextWidth()
    {
        characterSizeBuf = textMesh.characterSize;
        fontSizeBuf = textMesh.fontSize;
        charWidthDict = new Hashtable();
        GetSpaceDict();
    }
    //space スペースの計算
    private void GetSpaceDict()
    {
        string buf = textMesh.text;
        //幅の計算
        textMesh.text = "a";
        float a = renderer.bounds.size.x;
        textMesh.text = "a a";
        // The space is measured between two letters rather than alone. For example, "a" at 0.5 and
        // "a a" at 1.3 give a space width of 0.3.
        float space = renderer.bounds.size.x - 2 * a;
        charWidthDict.Add(' ', space);
        charWidthDict.Add('a', a);
        textMesh.text = buf;
    }

    /// <summary>
    /// サイズ計算を高速化とTextMeshのエラー(日本語をサイズ計算に使うとエラー？)に対処したもの。
    /// TextMeshの現在の状態から、サイズを計算し実際のサイズは変更しない。
    /// </summary>
    /// <param name="s">計算対象の文字列</param>
    /// <returns>サイズ</returns>
    private float CalcTextWidthDict(string s)
    {
        ResetCalcTextWidthIfNeed();

        //文字ずつチェックして幅計算
        char[] c = s.ToCharArray();
        float localx = 0.0f;
        
        string buf = textMesh.text;
        float maxWidth = 0;
        for (int i = 0; i < c.Length; i++)
        {
            char cc = c[i];

            // A newline ends a line, and the result is the widest line. For example, "ab\nabc"
            // returns the width of "abc".
            if (cc == '\n')
            {
                maxWidth = Mathf.Max(maxWidth, localx);
                localx = 0;
            }
            else if (charWidthDict.ContainsKey(cc))
            {
                localx += (float)charWidthDict[cc];
            }
            else
            {
                // Unseen characters are measured alone, so the total is a sum of single-glyph
                // widths and ignores any spacing between glyph pairs.
                textMesh.text = "" + cc;
                float size = renderer.bounds.size.x;
                charWidthDict.Add(cc, size);
                localx += size;
            }
        }

        maxWidth = Mathf.Max(maxWidth, localx);
        // Restores the text saved before measuring, so the visible text is unchanged.
        textMesh.text = buf;
        return maxWidth;
    }
}
