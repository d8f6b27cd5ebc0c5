/*
 * A Unity component that uses frame updates to bring up the battle loader in two stages. On the
 * first Update it starts BattleLoader. On a later frame, once the loader reports it is
 * initialized, it marks twenty fixed character IDs and triggers a single LoadLwfDemo. The two
 * flags make each stage run once and let the second stage wait across frames.
 */
using UnityEngine;

public class BattleExternalLoader : MonoBehaviour {

	private bool _IsInitialized;
	private bool _IsLoaded;

	void Start(){
	
	}
	
	// Update is called once per frame
	void Update()
	{
		// Initialize is called on the first frame only; the flag stops it from being called again.
		if( this._IsInitialized == false )
		{
			MelbeRex.BattleLoader.Initialize();
			this._IsInitialized = true;
		}

		// Skipped until the loader reports ready, so the loading stage may run several frames
		// after initialization.
		if( this._IsLoaded == false && MelbeRex.BattleLoader.IsInitialized == true )
		{
			// Walks every CharacterID value, but only the twenty listed cases are marked; the rest
			// fall through the switch. All marks are made before the single LoadLwfDemo call.
			foreach( CharacterID id in System.Enum.GetValues(typeof(CharacterID)) )
			{
				switch(id)
				{
				case CharacterID.SF4_RYU:
				case CharacterID.SF4_KEN:
				case CharacterID.SF4_CNL:
				case CharacterID.SF4_HND:
				case CharacterID.SF4_BLK:
				case CharacterID.SF4_ZGF:
				case CharacterID.SF4_GUL:
				case CharacterID.SF4_DSM:
				case CharacterID.SF4_BSN:
				case CharacterID.SF4_BLR:
				case CharacterID.SF4_SGT:
				case CharacterID.SF4_VEG:
				case CharacterID.SF4_AGL:
				case CharacterID.SF4_CMY:
				case CharacterID.SF4_SKR:
				case CharacterID.SF4_ROS:
				case CharacterID.SF4_DAN:
				case CharacterID.SF4_MKT:
				case CharacterID.SF4_IBK:
				case CharacterID.SF4_JRI:
					{
						MelbeRex.BattleLoader.MarkLwfDemo( id );
					}
					break;
				}
			}
			MelbeRex.BattleLoader.LoadLwfDemo();
			this._IsLoaded = true;
		}
	}
}
