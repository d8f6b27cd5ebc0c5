/*
 * Plays a list of LWF animation ids one after another. Each Update destroys the current player
 * once it stops playing, then instantiates the prefab under the parent for the next id in the
 * list. IsEnd is set once the list is empty and nothing is playing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex {

public class BattleTurnStart {
    private GameObject _PrefabLwfNormalPlayer;
    private GameObject _Parent;

    private BattleLwfNormalPlayer _LwfNormalPlayer;
    private List<BATTLE_LWF_ID> _LwfNormalLabelList;

    private bool _IsEnd;

    public BattleTurnStart(GameObject prefab_lwf_normal_player, GameObject parent) {
        _PrefabLwfNormalPlayer = prefab_lwf_normal_player;
        _Parent = parent;


        _LwfNormalLabelList = new List<BATTLE_LWF_ID>();
    }

    public bool IsEnd {
        get { return _IsEnd; }
    }

    public void Update() {
        if( _IsEnd ) {
            return;
        }

        if( _LwfNormalPlayer != null ) {
            if( ! _LwfNormalPlayer.IsPlaying ) {
                _LwfNormalPlayer.Destroy();
                _LwfNormalPlayer = null;
            }
        }

        // This check comes after the destroy step, so the next animation starts in the same frame
        // the previous one finishes.
        if( _LwfNormalPlayer == null ) {
            if( _LwfNormalLabelList.Count == 0 ) {
                _IsEnd = true;
            }
            else {
                GameObject obj = Object.Instantiate( _PrefabLwfNormalPlayer ) as GameObject;
                obj.transform.parent = _Parent.transform;

                _LwfNormalPlayer = obj.GetComponent<BattleLwfNormalPlayer>();
                _LwfNormalPlayer.Play(_LwfNormalLabelList[0]);
                // The id is removed after it starts, so the head of the list is always the next id
                // to play.
                _LwfNormalLabelList.RemoveAt(0);
            }
        }
    }

    public void Destroy() {
    }
}

} // namespace MelbeRex
