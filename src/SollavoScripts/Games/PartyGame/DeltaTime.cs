/*
 * Measures game time between calls: UpdateDelta returns the Time.time elapsed since its previous
 * call, the constructor or Clear.
 */
using UnityEngine;

/// <summary>
/// ゲーム時間(Time.time)で測るIDeltaTime。timeScaleが0なら進まない
/// </summary>
public class DeltaTime : IDeltaTime
{
    float lastTime;

    public DeltaTime()
    {
        lastTime = Time.time;
    }

    public float UpdateDelta()
    {
        float now = Time.time;
        float delta = now - lastTime;
        lastTime = now;
        return delta;
    }

    public void Clear()
    {
        lastTime = Time.time;
    }
}
