/*
 * Keeps a static registry of particle emitters keyed by a type string, so any code can fire or
 * stop an emitter by type. Initialize must run first: it creates the dictionary, replacing any
 * earlier one along with its registrations, and every other method here reads that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AnimParticleUtil
{
    static Dictionary<string, IParticleShot> particleShot;
    static bool initializedFlg = false;
    public static void Initialize()
    {
        initializedFlg = true;
        particleShot = new Dictionary<string, IParticleShot>();
    }
    public static void Clear()
    {
        particleShot.Clear();
    }

    public static void SetParticleShot(string type, IParticleShot shot)
    {
        DebugTool.Assert(initializedFlg);
        // Registering a type again replaces the earlier emitter for that type.
        particleShot[type] = shot;
    }

    public static void Shot(string type, float px, float py)
    {
        IParticleShot particle;
        // An unknown type or a null registered emitter logs a warning and does nothing; Stop
        // applies the same two checks.
        if (particleShot.TryGetValue(type, out particle) == false) {
            DebugTool.LogWarning(string.Format("パーティクルtype:{0}がみつかりません。", type));
            return;
        }
        if (particle == null) {
            DebugTool.LogWarning(string.Format("NULL。オブジェクトがすでに削除されている可能性がある。type:{0}", type));
            return;
        }
        particle.ParticleShot(px, py);
    }

    public static void Stop(string type)
    {
        IParticleShot particle;
        if (particleShot.TryGetValue(type, out particle) == false) {
            DebugTool.LogWarning(string.Format("パーティクルtype:{0}がみつかりません。", type));
            return;
        }
        if (particle == null) {
            DebugTool.LogWarning(string.Format("NULL。オブジェクトがすでに削除されている可能性がある。type:{0}", type));
            return;
        }
        particle.ParticleStop();
    }
}
