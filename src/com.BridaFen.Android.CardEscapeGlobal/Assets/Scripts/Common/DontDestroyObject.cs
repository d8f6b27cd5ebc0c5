/*
 * Keeps only the first object of a given name alive across scene loads; a later object with the
 * same name destroys itself.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour
{
    void Awake()
    {
        var bufName = this.gameObject.name;
        // The temporary rename keeps GameObject.Find from finding this object itself during the
        // check.
        this.gameObject.name = bufName + "CheckSingle";
        var existObj = GameObject.Find(bufName);
        if (null == existObj)
        {
            /* 同名の物が他に存在していないので、自らの名前を書き戻し、DestroyOnLoad属性を付けておく */
            this.gameObject.name = bufName;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            /* 同名の物が既に存在しているので、何もせずDeleteしておく */
            Destroy(this.gameObject);
        }

    }
}
