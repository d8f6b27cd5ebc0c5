/*
 * Loads effect prefabs from Resources, places them under a root child of this object, and toggles
 * a black curtain object under that root. An existing child with the same name is reused. Start
 * finds the root and the curtain, so BlackOutCurtain, ChildrenSetActive and LoadEffect rely on
 * Start having run.
 */
using UnityEngine;

namespace EvnoLix {

	public class SkitEffectManager : MonoBehaviour {

		public string EffectHangarPath = "Prefab/Skit/Effect/";

		public string EffectRootObjectName = "Camera";

		private GameObject _EffectRootObject;

		private GameObject _BlackoutCurtain;

		void Start () {
			_EffectRootObject = Util.Find (gameObject, EffectRootObjectName);
			_BlackoutCurtain = Util.Find (_EffectRootObject, "BlackoutCurtain");

		}
		
		void Update () {
		
		}

		public void BlackOutCurtain(bool value) {
			_BlackoutCurtain.SetActive (value);
		}

		public void ChildrenSetActive(bool value) {
			foreach (Transform child in _EffectRootObject.transform) {
				child.gameObject.SetActive (value);
			}
		}

		public Animation LoadEffect(string name) {
			// Returns null if the prefab is missing; a child already named the same is reused, so
			// repeated calls share one instance.
			GameObject obj = Resources.Load<GameObject> (EffectHangarPath + name);
			if (obj == null) {
				DebugTool.LogError ("スキットエフェクト用のプレハブが見つかりませんでした。");
				return null;
			}
			GameObject effectObj = Util.Find (_EffectRootObject, name, false);
			if (effectObj == null) {
				effectObj = Util.Instantiate<GameObject> (obj);
				effectObj.name = name;
				// ローカルポジション維持
				Vector3 localPosition = new Vector3(effectObj.transform.localPosition.x,effectObj.transform.localPosition.y,effectObj.transform.localPosition.z);
				Vector3 localScale = new Vector3(effectObj.transform.localScale.x,effectObj.transform.localScale.y,effectObj.transform.localScale.z);
				// The prefab's local position and scale are reapplied after reparenting, because
				// assigning transform.parent keeps the world position.
				effectObj.transform.parent = _EffectRootObject.transform;
				effectObj.transform.localPosition = localPosition;
				effectObj.transform.localScale = localScale;
			}
			Animation anime = Util.GetComponent<Animation> (effectObj);

			// ノードが見つからなかった場合
			if (anime == null) {
				Destroy (effectObj);
				return null;
			}

			return anime;
		}
	}
}
