/*
 * Spawns HUD effects from battle effect data: Emit looks up the data by id and instantiates the
 * prefab EmitCount times under this object, each copy starting one EmitDelay later than the last.
 */
using UnityEngine;

namespace MelbeRex {
public class BattleHudEffectEmitterEffect : MonoBehaviour {
    public BattleHudPartsEffect PrefabEffect;

	private void Start () {
	}
	
	private void Update () {
	}

    public void Emit( int id, int position_id ) {
        BattleData_BattleEffect.Data data = BattleLoader.GetBattleEffectData( id );

        for( int i = 0; i < data.EmitCount; i++ ) {
            BattleHudPartsEffect effect = Object.Instantiate( PrefabEffect ) as BattleHudPartsEffect;
            effect.transform.parent = this.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;

            Vector3 position = new Vector3( data.PositionX, data.PositionY, 0 );
            // Position id 1 mirrors the effect horizontally, e.g. PositionX 100 becomes -100.
            if( position_id == 1 ) {
                position.x *= -1;
            }

            effect.Emit( data.EffectLabel, data.AudioLabel, position, data.Scale, data.NoiseRadius, data.StartTime + i * data.EmitDelay, data.Loop, data.LoopEndTime, new Color( data.ColorR, data.ColorG, data.ColorB ) );
        }
    }
}

} // namespace MelbeRex
