/*
 * Loads the back panel prefab once under a parent, inactive, and exposes it through static fields.
 * Destroying it clears those fields, so Instantiate can create it again.
 */
using UnityEngine;

namespace EvleRex {
	public class VsTopBackPanel : MonoBehaviour {
		private static GameObject _GameObj = null;
		public static GameObject GameObj {get{return _GameObj;}}
		
		private static VsTopBackPanel _Instance = null;
		public static VsTopBackPanel Instance {get{return _Instance;}}
		
		public static void Instantiate( GameObject parent ) {
			if( _GameObj != null ) { return; }
			
			GameObject prefab = Resources.Load ( "Prefab/Versus/Panel(Back_VS_Top)", typeof(GameObject) ) as GameObject;
			_GameObj = Object.Instantiate( prefab ) as GameObject;
			_GameObj.transform.parent = parent.transform;
			_GameObj.transform.localPosition = prefab.transform.localPosition;
			_GameObj.transform.localScale = prefab.transform.localScale;
			// The clone takes the prefab's own name, local position and scale.
			_GameObj.name = prefab.name;
			_GameObj.SetActive( false );
			
			_Instance = _GameObj.GetComponent<VsTopBackPanel>();
		}
		
		public static void Destroy() {
			if( _GameObj == null ) { return; }
			Destroy( _GameObj );
		}
		
		void OnDestroy() {
			_GameObj = null;
			_Instance = null;
		}
	}
}
