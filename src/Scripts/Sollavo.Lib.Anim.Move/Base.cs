/*
 * Base for simple timed animations, driven by a state machine in Update. After Init the state is
 * Wait, and Time.deltaTime is added until WaitTime has passed. In the Start state, UpdateAnime
 * runs every frame until _AnimeTime has passed. Then AnimeEnd runs once and the component disables
 * itself. Subclasses provide UpdateAnime and AnimeEnd, and they call Init to begin.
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
                public abstract class Base : MonoBehaviour
                {
                    public float WaitTime;
                    public float AnimeTime;
                    
                    protected float _AnimeTime;
                    protected float _TransTime;
                    protected State _State;
                    protected bool _IsInit;

                    private void Update()
                    {
                        // Until Init runs, the component switches itself off.
                        if (false == _IsInit)
                        {
                            enabled = false;
                            return;
                        }

                        switch (_State)
                        {
                            case State.Wait:
                                // Example: with WaitTime 0.5, the state changes on the first frame
                                // at which at least 0.5 s has built up. The recursive call draws
                                // the first animation step in that same frame. AnimeTime is copied
                                // here, so later edits to it do not affect a running animation.
                                if (_TransTime >= WaitTime)
                                {
                                    _State = State.Start;
                                    _TransTime = 0f;
                                    _AnimeTime = AnimeTime;
                                    Update();
                                }
                                else
                                {
                                    UpdateTrasTime();
                                }
                                break;
                            case State.Start:
                                // UpdateAnime runs before time is added, so the first step sees 0
                                // and the last sees less than _AnimeTime. AnimeEnd then sets the
                                // exact final value. With _AnimeTime 0, the animation ends at
                                // once.
                                if (_TransTime >= _AnimeTime)
                                {
                                    _State = State.End;
                                    _TransTime = 0f;
                                    AnimeEnd();
                                    Update();
                                }
                                else
                                {
                                    UpdateAnime();
                                    UpdateTrasTime();
                                }
                                break;
                            case State.End:
                                _IsInit = false;
                                enabled = false;
                                break;
                        }
                    }

                    protected abstract void UpdateAnime();
                    protected abstract void AnimeEnd();

                    protected void UpdateTrasTime()
                    {
                        _TransTime += Time.deltaTime;
                    }

                    protected void Init()
                    {
                        _TransTime = 0;
                        _State = State.Wait;
                        _IsInit = true;
                        enabled = true;
                    }

                    protected void DeInit()
                    {
                        _IsInit = false;
                        enabled = false;
                    }
                }
            }
        }
    }
}
