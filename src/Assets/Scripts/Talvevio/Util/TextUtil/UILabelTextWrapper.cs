/*
 * Splits a label string into plain text and bracketed tags. The constructor scans once, copying
 * characters outside brackets into _NaturalText and recording each "[...]" tag with the plain-text
 * offset where it occurred. GetNaturalSubWithTags cuts the first number plain characters and puts
 * back the tags that fall inside the cut. Tags are stored in reverse order, so inserting later
 * tags first leaves the offsets of earlier tags valid.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Begeに付属するExtensionを用いて独自に改行とスペースを除去した状態でサブテキストを考えたときに、
/// 本来のラベル上での切り取られ方と大きく違う場合がある。大きく違う場合、
/// 独自に式中に含まれるタグを抜き出し、切り取ったテキスト間にタグを挿入する処理を行う
/// がこれには負荷がかかるため、確実にそうなる場合に使用すること。
/// </summary>
public class UILabelTextWrapper
{
    public string _OriginalText;
    public string _NaturalText;
    private class TagInfo
    {
        public string TagText;
        public int LocationNumber;
        public TagInfo(string text, int number)
        {
            TagText = text;
            LocationNumber = number;
        }
    }
    List<TagInfo> _TagInfoList;
    public UILabelTextWrapper(string original)
    {
        _OriginalText = original;
        _TagInfoList = new List<TagInfo>();
        // Only warns. Longer text is still processed.
        if (original.Length > 200)
        {
            DebugTool.LogWarning("200文字以上のテキストはこのラッパーで扱うのは向かない…きっとすごく時間かかっちゃう");
        }
        var buffer = new StringBuilder();
        StringBuilder tag = null;
        for (int i = 0; i < _OriginalText.Length; i++)
        {
            var chara = _OriginalText[i];
            // A "[" with no closing "]" swallows the rest of the string. For example, "ab[c" gives
            // plain text "ab" and no tags.
            if (tag == null)
            {
                if (chara != '[')
                {
                    buffer.Append(chara);
                    continue;
                }
                tag = new StringBuilder();
                tag.Append(chara);
                continue;
            }
            else
            {
                if (chara != ']')
                {
                    tag.Append(chara);
                    continue;
                }
                tag.Append(chara);
                // For example, "x[b]yz[-]w" gives plain text "xyzw" and tags "[b]" at 1 and "[-]"
                // at 3.
                _TagInfoList.Add(new TagInfo(tag.ToString(), buffer.Length));
                tag = null;
            }
        }
        _NaturalText = buffer.ToString();
        _TagInfoList.Reverse();
    }

    public string OriginalText
    {
        get
        {
            return _OriginalText;
        }
    }
    public string NaturalText
    {
        get
        {
            return _NaturalText;
        }
    }
    public string GetNaturalSubWithTags(int number)
    {
        // A number larger than the plain text length makes Substring throw. With the example and
        // number 3, "[-]" at 3 is not below 3 and is left out, giving "x[b]yz". With number 4, the
        // result is "x[b]yz[-]w".
        StringBuilder text = new StringBuilder(_NaturalText.Substring(0, number));
        int len = text.Length;
        foreach (var tag in _TagInfoList)
        {
            if (tag.LocationNumber < len )
            {
                text.Insert(tag.LocationNumber, tag.TagText);
            }
        }
        return text.ToString();
    }
}
