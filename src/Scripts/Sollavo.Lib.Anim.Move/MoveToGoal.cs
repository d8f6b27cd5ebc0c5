/*
 * Moves the object's local position in a straight line from where it is when StartAnime is called
 * to GoalPos. It uses Base's timing, snaps to the goal at the end and then calls the given action
 * once.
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
                public class MoveToGoal : Base
                {
                    public Vector3 GoalPos;

                    protected Vector3 _GoalPos;
                    protected Vector3 _StartPos;
                    protected Vector3 _DeltaPos;
                    protected System.Action _EndAction;

                    public void StartAnime(System.Action endAction)
                    {
                        _EndAction = endAction;

                        _StartPos = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
                        _GoalPos = new Vector3(GoalPos.x, GoalPos.y, GoalPos.z);
                        _DeltaPos = new Vector3(_GoalPos.x - _StartPos.x, _GoalPos.y-_StartPos.y, _GoalPos.z - _StartPos.z);

                        Init();
                    }
                    protected override void UpdateAnime()
                    {
                        float p = 0;
                        if (_AnimeTime != 0)
                        {
                            p = (_TransTime / _AnimeTime);
                        }
                        // Example: start (0,0,0), goal (10,0,0), 0.25 s into a 1 s animation gives
                        // p = 0.25 and a position of (2.5,0,0).
                        gameObject.transform.localPosition = new Vector3(_StartPos.x + _DeltaPos.x * p ,_StartPos.y + _DeltaPos.y * p,_StartPos.z + _DeltaPos.z * p);
                    }
                    protected override void AnimeEnd()
                    {
                        // Snaps to GoalPos because the last interpolated step stops short of p =
                        // 1. The position is set before the end action runs, so the action sees
                        // the final position.
                        gameObject.transform.localPosition = GoalPos;
                        if (_EndAction != null)
                        {
                            _EndAction();
                        }
                    }
                }

            }

        }


    }
}
