/*
 * Collects camera effects and forwards an animation name to every registered effect in the order
 * they were added; with none registered it logs a warning and does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimCameraEffect
{
    List<ICameraEffect> cameraEffect;

    public AnimCameraEffect()
    {
        cameraEffect = new List<ICameraEffect>();
    }

    public void Clear()
    {
        cameraEffect.Clear();
    }

    public void AddCameraEffect(ICameraEffect eff)
    {
        cameraEffect.Add(eff);
    }

    //アニメーション名
    public void PlayCameraEffect(string animname)
    {
        if (cameraEffect.Count <= 0)
        {
            DebugTool.LogWarning(string.Format("カメラエフェクトコンポーネントが指定されてない {0}", animname));
            return;
        }

        if (cameraEffect != null)
        {
            cameraEffect.ForEach(p => p.PlayCameraEffect(animname));
        }
    }
}
