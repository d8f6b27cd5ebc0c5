/*
 * Each frame with a new left click, it spawns a copy of the prefab under the Camera child at the
 * click point and destroys it one second later.
 */
using UnityEngine;

public class TouchEffect : MonoBehaviour
{
    public GameObject _Prefab;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (_Prefab == null) return;
        CreateObject();
    }

    void CreateObject()
    {
        bool mouseClick = Input.GetMouseButtonDown(0);

        if ( mouseClick ) {
            Vector3 mousePos = Input.mousePosition;
            // Screen pixels start at the bottom-left, so half the screen size is subtracted to
            // center them, then they are scaled to the AspectLayout size. A click at (960, 540) on
            // a 1280x720 screen becomes (320, 180), then (160, 90) with a 640x360 layout.
            mousePos -= new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

            float widthRate = 1.0f;
            float heightRate = 1.0f;
            AspectLayout aspect = Util.FindInParents<AspectLayout>(gameObject, true);
            if (aspect != null) {
                widthRate = (float)aspect.layoutWidth / (float)Screen.width;
                heightRate = (float)aspect.layoutHeight / (float)Screen.height;
            }
            mousePos = new Vector3( mousePos.x * widthRate, mousePos.y * heightRate, 0);

            GameObject instance = Instantiate(_Prefab) as GameObject;
            instance.transform.parent = Util.Find(gameObject, "Camera", true).transform;
            instance.transform.localScale = _Prefab.transform.localScale;
            instance.transform.localPosition = mousePos;
            instance.SetActive(true);
            Destroy(instance, 1);
        }
    }
}
