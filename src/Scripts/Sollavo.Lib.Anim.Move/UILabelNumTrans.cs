/*
 * Counts a UILabel's text from StartVal to EndVal over Base's timing. It starts by itself in
 * Unity's Start, adds a UILabel when none is present, and writes the exact end value when it
 * finishes.
 */
using UnityEngine;

namespace Sollavo
{
    namespace Lib
    {
        namespace Anim
        {
            namespace Move
            {
                public class UILabelNumTrans : Base
                {
                    public int StartVal;
                    public int EndVal;

                    protected int _StartVal;
                    protected int _EndVal;
                    protected int _DeltaVal;
                    protected UILabel _Label;
                    
                    public void StartAnime()
                    {
                        _StartVal = StartVal;
                        _EndVal = EndVal;
                        _DeltaVal = _EndVal - _StartVal;
                        _Label = gameObject.GetComponent<UILabel>();
                        if (_Label == null)
                        {
                            _Label = gameObject.AddComponent<UILabel>();
                        }

                        // Equal values return before Init. _IsInit stays false, so the next Update
                        // disables the component and the label text is left unchanged.
                        if (_StartVal == _EndVal)
                        {
                            return;
                        }

                        Init();
                    }
                    protected override void  UpdateAnime()
                    {
                        float p = 0;
                        if (_AnimeTime != 0)
                        {
                            p = (_TransTime / _AnimeTime);
                        }
                        // The cast truncates toward zero. Example: 0 to 250 at p = 0.5 shows 125,
                        // and 100 to 0 at p = 0.33 shows 100 - 33 = 67.
                        int TransVal = _StartVal + (int)(_DeltaVal * p);
                        _Label.text = TransVal.ToString();
                    }
                    protected override void AnimeEnd()
                    {
                        _Label.text = _EndVal.ToString();
                        // Moves the start to the end value, so the next StartAnime counts on from
                        // the value now shown.
                        StartVal = EndVal;
                    }

                    private void Start()
                    {
                        StartAnime();
                    }
                }

            }

        }
    }
}
