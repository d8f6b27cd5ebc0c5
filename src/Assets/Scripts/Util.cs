/*
 * Static helpers for a Unity/NGUI UI layer: finding GameObjects by name or path, and getting,
 * adding or instantiating components with optional error reporting. It also reparents and destroys
 * children, computes widget bounds, resolves URIs and file paths, and parses numbers with
 * fallbacks. The text helpers substitute ${key} placeholders, sort stably, trim strings by width
 * or length, clean text against a font and build item display names. Most lookups take a
 * forcecheck or force flag that only decides whether a miss is reported through DebugTool; the
 * returned value is the same either way. The only shared state is a GameObjectFinder and a
 * compiled placeholder regex, both created once and reused by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security;
using System.Security.Cryptography;
using System.IO;

using UnityEngine;
using Sollavo.Lib.UI;
using Sollavo.Lib;

using com.adjust.sdk;
using Ionic.Zlib;

/// <summary>
/// ユーティリティ
/// </summary>
public static class Util
{
    /// <summary>
    /// Created once and used by every call to Find(GameObject, string, bool).
    /// </summary>
    static GameObjectFinder gameObjectFinder = new GameObjectFinder();                                      //!< ゲームオブジェクトファインダー
    /// <summary>
    /// Matches either a ${name} placeholder whose name holds no '}' or '$', or the two-character
    /// escape $$; ReplaceMapString walks these matches in order.
    /// </summary>
    static Regex replaceStringRexex = new Regex("(\\$\\{[^\\}\\$]+\\})|\\$\\$");        //!< 文字列置換正規表現

    /// <summary>
    /// アクティブなゲームオブジェクトから検索
    /// </summary>
    /// <param name="objname">オブジェク名 </param>
    /// <param name="forcecheck">警告を表示するかどうか</param>
    /// <returns>発見したゲームオブジェクト</returns>
    public static GameObject FindActive(string objname, bool forcecheck = true)
    {
        // GameObject.Find only returns active objects, so an inactive target yields null and trips
        // the assert when forcecheck is true.
        var ret = GameObject.Find(objname);
        if (forcecheck)
        {
            DebugTool.Assert(ret != null, string.Format("Failure name:{0}", objname));
        }
        return ret;
    }

    /// <summary>
    /// ゲームオブジェックト検索
    /// </summary>
    /// <param name="parent">親のゲームオブジェクト</param>
    /// <param name="namepattern">発見するゲームオブジェクトのパス名 例:/uicamera/canvas/parent1/parent2…</param>
    /// <param name="forcecheck">警告を表示するかどうか</param>
    /// <returns>発見したゲームオブジェクト</returns>
    public static GameObject Find(GameObject parent, string namepattern, bool forcecheck = true)
    {
        // A null parent always returns null; forcecheck only chooses whether that is logged.
        if(parent == null)
        {
            if(!forcecheck)
            {
                return null;
            }
            DebugTool.LogError("parentがnull");
            return null;
        }

        //補助検索機能のあるものを使う
        var ret = gameObjectFinder.Find(parent, namepattern);

        // The parent's hierarchy path is logged so the failed lookup can be located in the scene.
        if (ret == null && forcecheck)
        {
            DebugTool.LogError(string.Format("ゲームオブジェクトがみつからない。parent:\"{0}\" namepattern:{1}", GetHierarchyPath(parent), namepattern));
        }

        return ret;
    }

    /// <summary>
    /// ゲームオブジェックト検索
    /// </summary>
    /// <param name="parentname">親のゲームオブジェクト</param>
    /// <param name="searchname">発見するゲームオブジェクトのパス名 例:/uicamera/canvas/parent1/parent2…</param>
    /// <param name="forcecheck">警告を表示するかどうか</param>
    /// <returns>発見したゲームオブジェクト</returns>
    public static GameObject Find(string parentname, string searchname, bool forcecheck = true)
    {
        // Resolves the parent by global name first; the same forcecheck governs both lookups, and
        // a missing parent returns before the child search runs.
        var parent = FindActive(parentname, forcecheck);
        if (parent == null) { return null; }
        return Find(parent, searchname, forcecheck);
    }

    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得　親になければ失敗
    /// </summary>
    /// <typeparam name="T">Unityコンポーネント</typeparam>
    /// <param name="obj">ターゲットのゲームオブジェクト</param>
    /// <param name="forcecheck">警告を表示するかどうか</param>
    /// <returns>取得したコンポーネント </returns>
    public static T FindInParents<T>(this GameObject obj, bool forcecheck = true) where T : Component
    {
        var com = NGUITools.FindInParents<T>(obj);
        // Reports only when forcecheck is set and nothing was found; the component, or null, is
        // returned either way.
        DebugTool.Assert(!(forcecheck && com == null), string.Format("Failure obj:{0} type:{1}", obj, typeof(T).FullName));
        return com;
    }

    /// <summary>
    /// ルートゲームオブジェクトを返す
    /// </summary>
    /// <param name="obj">ゲームオブジェクト</param>
    /// <returns>ルートのゲームオブジェクト </returns>
    public static GameObject FindRoot(GameObject obj)
    {
        DebugTool.Assert(obj != null, string.Format("Failure FindRoot obj:{0}", obj));
        // Climbs transform.parent until it reaches an object with no parent; an object that is
        // already a root is returned unchanged.
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
        }
        return obj;
    }

    /// <summary>
    /// シーンから親オブジェクトを探して階層の文字列を返す
    /// </summary>
    /// <param name="obj">階層探索したいオブジェクト</param>
    /// <returns>ルートのゲームオブジェクト </returns>
    public static string GetHierarchyPath(this GameObject obj)
    {
        if(obj == null) { return "(null)"; }

        StringBuilder mystring = new StringBuilder();
        while (obj != null)
        {
            // Each step prepends "/name", so an object C under B under root A yields "/A/B/C".
            mystring.Insert(0, "/" + obj.name);
            if (obj.transform.parent == null)
            {
                break;
            }
            obj = obj.transform.parent.gameObject;
        }
        return mystring.ToString();
    }


    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得
    /// </summary>
    /// <typeparam name="T">Unityコンポーネント</typeparam>
    /// <param name="obj">ターゲットのゲームオブジェクト</param>
    /// <param name="force">警告を表示するかどうか</param>
    /// <returns>取得したコンポーネント</returns>
    public static T GetComponent<T>(this GameObject obj, bool force = true) where T : Component
    {
        var tmp = obj.GetComponent<T>();
        // force only controls logging; a missing component still returns null.
        if(force && tmp == null)
        {
            DebugTool.LogError(string.Format("Failure T:{0} obj:{1} hierarchy:{2}", typeof(T).FullName, obj, GetHierarchyPath(obj)));
        }
        return tmp;
    }
    //!< テンプレート型で取得
    public static T GetComponentInChildren<T>(GameObject obj) where T : Component
    {
        DebugTool.Assert(obj != null, "obj is null");
        // Unity's GetComponentInChildren also checks obj itself and, with no argument, only
        // searches active objects.
        T component = obj.GetComponentInChildren<T>();
        DebugTool.Assert(component != null, string.Format("Failure T:{0} obj:{1}", typeof(T).FullName, obj.name));
        return component;
    }
    //!< テンプレート型で取得
    public static T FindAndGetComponent<T>(this GameObject parent, string objname) where T : Component
    {
        // Chains Find and the logging GetComponent, so either a missing object or a missing
        // component is reported.
        GameObject p = Find(parent, objname);
        return GetComponent<T>(p);
    }
    //!< テンプレート型で取得
    public static void FindAndGetComponent<T>(out T cmp, GameObject parent, string objname) where T : Component
    {
        cmp = FindAndGetComponent<T>(parent, objname);
    }
    //!< 親になる
    public static GameObject GetParent(GameObject child)
    {
        DebugTool.Assert(child != null, "child is null");
        return child.transform.parent.gameObject;
    }
    //!< 親をたどってコンポーネントを取得する
    public static T GetComponentFromParent<T>(GameObject child, bool force = true) where T : Component
    {
        if(child == null)
        {
            DebugTool.LogError("childがnull");
            return null;
        }
        // The search starts at the parent, so a component on child itself is never returned; the
        // loop stops at the first ancestor that has one, or after the root.
        Transform parent = child.transform.parent;
        T com = null;
        while(parent != null && com == null)
        {
            com = parent.gameObject.GetComponent<T>();
            parent = parent.parent;
        }

        if (force && com == null)
        {
            DebugTool.LogError(string.Format("{0}の親オブジェクトからコンポーネント{1}が見つからない", GetHierarchyPath(child), typeof(T)));
        }

        return com;
    }
    //!< ゲームオブジェクトのパスを指定して取得
    public static T GetComponent<T>(string objname) where T : Component
    {
        // Looks the object up by global name with FindActive, so it must be active.
        GameObject obj = FindActive(objname);
        return GetComponent<T>(obj);
    }
    //!< ゲームオブジェクトのパスを指定して取得
    public static void GetComponent<T>(out T cmp, GameObject obj, bool force = true) where T : Component
    {
        cmp = GetComponent<T>(obj, force);
    }
    //!< ゲームオブジェクトのパスを指定して取得
    public static void GetComponent<T>(out T cmp, string objname) where T : Component
    {
        GameObject obj = FindActive(objname);
        cmp = GetComponent<T>(obj);
    }
    public static T Instantiate<T>(UnityEngine.Object obj, Vector3 pos, Quaternion rot) where T : UnityEngine.Object
    {
        // The as-cast turns a clone of the wrong type into null, which the assert then reports.
        T tmp = UnityEngine.Object.Instantiate(obj, pos, rot) as T;
        DebugTool.Assert(tmp != null, string.Format("Failure Obj:{0}", obj.GetType().FullName));
        return tmp;
    }
    public static T Instantiate<T>(UnityEngine.Object obj) where T : UnityEngine.Object
    {
        T tmp = UnityEngine.Object.Instantiate(obj) as T;
        DebugTool.Assert(tmp != null, string.Format("Failure Obj:{0} T:{1}", obj.GetType().FullName, typeof(T)));
        return tmp;
    }
    public static void Instantiate<T>(ref T ret, UnityEngine.Object obj, Vector3 pos, Quaternion rot) where T : UnityEngine.Object
    {
        ret = Instantiate<T>(obj, pos, rot);
        DebugTool.Assert(ret != null, string.Format("Failure t:{0}", typeof(T).FullName));
    }
    public static void Instantiate<T>(ref T ret, UnityEngine.Object obj) where T : UnityEngine.Object
    {
        ret = Instantiate<T>(obj);
        DebugTool.Assert(ret != null, string.Format("Failure t:{0}", typeof(T).FullName));
    }
    //!< ゲームオブジェクトがロードに失敗している場合はエラー
    public static T ResourceLoad<T>(string path) where T : UnityEngine.Object
    {
        // Resources.Load with a type filter returns null when the path is missing or holds no
        // asset of type T; the assert reports either case.
        T tmp = Resources.Load(path, typeof(T)) as T;
        DebugTool.Assert(tmp != null, string.Format("ResourceLoad Failure Path:{0} t:{1}", path, typeof(T).FullName));
        return tmp;
    }
    //!< リソースを読み込んで複製
    public static T ResourceInstantiate<T>(string path) where T : UnityEngine.Object
    {
        // The prefab is loaded untyped, so the cast to T happens on the clone: T has to match the
        // prefab's own object type, or Instantiate<T> reports a null.
        UnityEngine.Object prefab = ResourceLoad<UnityEngine.Object>(path);
        T clone = Instantiate<T>(prefab);
        return clone;
    }
    public static void SetLayerRecursive(GameObject obj, int layer)
    {
        var enumrate = new GameObjectEnumrate();
        // The callback sets the layer on every object the Preorder walk visits and returns Push
        // each time.
        enumrate.Preorder(obj, true, (p) =>
        {
            p.layer = layer;
            return GameObjectEnumrate.Status.Push;
        });
    }
    //!< リソースを文字列でローカル時代の強制的に読みこむ XMLをテキストで読み込むときに利用している。
    public static string ResourceLoadString(string textfile)
    {
        // TextAsset.ToString returns the asset's text, so the whole file comes back as one string.
        TextAsset text_asset = ResourceLoad<TextAsset>(textfile);
        return text_asset.ToString();
    }
    public static GameObject[] GetAllChild(GameObject parent)
    {
        DebugTool.Assert(parent != null, "Parent Is Null");
        List<GameObject> childlist = new List<GameObject>();

        // Only direct children are collected, in sibling order; the array is a snapshot that later
        // reparenting or destruction does not change.
        for (int i=0;i< parent.transform.childCount;++i)
        {
            Transform child_transform = parent.transform.GetChild(i);
            childlist.Add(child_transform.gameObject);
        }

        return childlist.ToArray();
    }
    public static Vector3 LocalToLocal(Transform transform1, Vector3 v1, Transform transform2)
    {
        // Goes through world space: a point in transform1's local frame goes to world, then into
        // transform2's local frame through its full matrix, scale included.
        Vector3 globalpos = transform1.TransformPoint(v1);
        Vector3 pos = transform2.worldToLocalMatrix.MultiplyPoint3x4(globalpos);
        return pos;
    }
    //!< コンポーネントがなければ追加する
    public static T AddComponentIfNotExist<T>(this GameObject obj) where T : UnityEngine.Component
    {
        // Returns the existing component when there is one, so repeated calls never add a
        // duplicate.
        var cmp = obj.GetComponent<T>();
        if(cmp == null)
        {
            cmp = obj.AddComponent<T>();
        }
        return cmp;
    }
    //!< コンポーネントがなければ追加する
    public static T FindAndAddComponentIfNotExist<T>(GameObject obj, string obj_name) where T : UnityEngine.Component
    {
        return AddComponentIfNotExist<T>(Util.Find(obj, obj_name));
    }

    //!< 子をすべて削除する。
    public static void DestroyAllChildren(GameObject parent, bool immediate)
    {
        // Children are copied into an array first, so destroying them, at once or at frame end,
        // cannot disturb the loop that walks them.
        GameObject[] allchild = GetAllChild(parent);
        foreach (GameObject child in allchild)
        {
            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(child);
            }
            else
            {
                UnityEngine.Object.Destroy(child);
            }
        }

    }
    //!< 破棄
    public static void Destroy(GameObject obj)
    {
        NGUITools.Destroy(obj);
    }

    //!< 指定したゲームオブジェクト以下すべての子ゲームオブジェクトを取得する
    public static GameObject[] GetChildren(GameObject root, bool rootflg)
    {
        GameObjectEnumrate enumrate = new GameObjectEnumrate();
        List<GameObject> objects = new List<GameObject>();
        // Collects every object the Preorder walk visits, in visit order; rootflg is passed
        // straight through to the walk.
        enumrate.Preorder(root, rootflg, (o) => {
            objects.Add(o);
            return GameObjectEnumrate.Status.Push;
        });
        return objects.ToArray();
    }

    //!< 子に接続してローカルパラメータもリセットする
    public static void AddChildIdentity(GameObject parent, GameObject child, bool changelayer = true)
    {
        Transform childtrans = child.transform;
        // Assigning transform.parent keeps the world pose, so the local values are overwritten
        // afterwards to put the child exactly on the parent's origin with unit scale.
        childtrans.parent = parent.transform;
        childtrans.localPosition = Vector3.zero;
        childtrans.localRotation = Quaternion.identity;
        childtrans.localScale = Vector3.one;
        // The layer is copied to the child only, not to its own descendants.
        if(changelayer)
        {
            child.layer = parent.layer;
        }
    }

    public static void AddChildKeepLocalParam(GameObject parent, GameObject child, bool changelayer = true)
    {
        Transform childtrans = child.transform;
        // The local values are saved before reparenting because setting parent recomputes them to
        // keep the world pose; restoring them keeps the same offsets relative to the new parent.
        Vector3 scale = childtrans.localScale;
        Vector3 position = childtrans.localPosition;
        Quaternion rotation = childtrans.localRotation;

        childtrans.parent = parent.transform;

        childtrans.localScale = scale;
        childtrans.localPosition = position;
        childtrans.localRotation = rotation;

        if (changelayer)
        {
            child.layer = parent.layer;
        }
    }

    public static void AddChildNormal(GameObject parent, GameObject child)
    {
        // Unlike the two helpers above, local values change to preserve the world pose and the
        // layer is left alone.
        child.transform.parent = parent.transform;
    }

    //!< テキストなどの大きさでコライダーを作る
    public static BoxCollider AddBoxCollider(GameObject gameobject, bool istrigger = true)
    {
        BoxCollider coll = AddComponentIfNotExist<BoxCollider>(gameobject);
        coll.isTrigger = istrigger;
        // Bounds are measured relative to the object's own transform, passed as both arguments,
        // which is the local space that BoxCollider center and size use.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gameobject.transform, gameobject.transform, false);
        coll.center = bounds.center;
        coll.size = bounds.size;
        return coll;
    }


    //!< ローカルパスをフルに絶対パスURIにする
    public static string ToAbsoluteUri(string baseuri, string path)
    {
        // A relative path resolves against baseuri and an absolute one replaces it; any parse
        // failure is logged and yields an empty string.
        try
        {
            Uri u = new Uri(baseuri);
            Uri u2 = new Uri(u, path);
            return u2.AbsoluteUri;
        }
        catch (Exception e)
        {
            DebugTool.LogError(string.Format("Error:{0}", e.ToString()));
        }
        return string.Empty;
    }

    //!< 相対パス格納を解消され、正しいファイルパス形式でファイルの絶対パスを判定して表示
    public static string ToAbsoluteLocalPath(string baseuri, string path)
    {
        try
        {
            // Same resolution as ToAbsoluteUri, but returns LocalPath, the unescaped path form.
            Uri u = new Uri(baseuri);
            Uri u2 = new Uri(u, path);
            return u2.LocalPath;
        }
        catch (Exception e)
        {
            DebugTool.LogError(string.Format("Error:{0}", e.ToString()));
        }
        return string.Empty;
    }

    //!< ローカルパスをフルに絶対パスURIにする
    public static string LocalToAbsoluteUri(string local)
    {
        try
        {
            // The one-argument Uri constructor needs an absolute input such as a rooted file path;
            // a relative one throws, which is logged and gives an empty string.
            Uri u2 = new Uri(local);
            return u2.AbsoluteUri;
        }
        catch (Exception e)
        {
            DebugTool.LogError(string.Format("Error:{0}", e.ToString()));
        }
        return string.Empty;
    }

    //!< ファイルパスを正規化
    public static string NormalizeFilePath(string path)
    {
        // FileInfo.FullName resolves a relative path against the current directory and collapses .
        // and .. segments; backslashes then become forward slashes.
        FileInfo info = new FileInfo(path);
        return info.FullName.Replace("\\", "/");
    }

    //!< ワールド空間基準のサイズを求める
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans, bool checkinactive)
    {
        //子を含めてウィジェットコンポーネントを取得する
        var widgets = trans.GetComponentsInChildren<UIWidget>(checkinactive);
        // With no widgets the result is a zero-size box at the transform's world position.
        if (widgets.Length == 0) { return new Bounds(trans.position, Vector3.zero); }
        // Seeded with opposite extremes so the first corner replaces both.
        var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (var widget in widgets)
        {
            var relsize = widget.relativeSize;
            var pivotoffset = widget.pivotOffset;

            // Choose the starting point based on the widget's pivot
            float x = (pivotoffset.x + 0.5f) * relsize.x;
            float y = (pivotoffset.y - 0.5f) * relsize.y;

            // Halved widget size
            relsize *= 0.5f;
            // Example: pivotOffset (-0.5, 0.5) and relativeSize (100, 40) give x = 0, y = 0 and
            // half size (50, 20), so the corners are (±50, ±20) in the widget's local space before
            // TransformPoint takes them to world space.
            var widgettrans = widget.cachedTransform;

            //左下
            var v = widgettrans.TransformPoint(new Vector3(x - relsize.x, y - relsize.y, 0f));
            // Min and max are taken per axis, so rotated widgets still produce an axis-aligned
            // world box.
            vMax = Vector3.Max(v, vMax);
            vMin = Vector3.Min(v, vMin);
            //左上
            v = widgettrans.TransformPoint(new Vector3(x - relsize.x, y + relsize.y, 0f));
            vMax = Vector3.Max(v, vMax);
            vMin = Vector3.Min(v, vMin);
            //右下
            v = widgettrans.TransformPoint(new Vector3(x + relsize.x, y - relsize.y, 0f));
            vMax = Vector3.Max(v, vMax);
            vMin = Vector3.Min(v, vMin);
            //右上
            v = widgettrans.TransformPoint(new Vector3(x + relsize.x, y + relsize.y, 0f));
            vMax = Vector3.Max(v, vMax);
            vMin = Vector3.Min(v, vMin);
        }
        // A zero-size box at vMin grown to include vMax spans exactly from the smallest to the
        // largest corner.
        var b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }

    //!< シェーダ名で取得
    public static Shader FindShader(string filename)
    {
        // Shader.Find returns null for an unknown name, which the assert reports.
        Shader shader = Shader.Find(filename);
        DebugTool.Assert(shader != null, string.Format("Shader Not Found filename:{0}", filename));
        return shader;
    }

    //!< 先頭にスラッシュを追加
    public static string AddSlashHead(string str)
    {
        // Null and empty both give an empty string rather than a lone slash.
        if (string.IsNullOrEmpty(str)) { return string.Empty; }
        if (str[0] == '/')
        {
            return str;
        }
        return "/" + str;
    }
    //!< 末尾にスラッシュを追加
    public static string AddSlashTail(string str)
    {
        // An empty string is returned as is instead of becoming "/".
        if (str == string.Empty) { return string.Empty; }
        if (str[str.Length - 1] != '/')
        {
            return str + "/";
        }
        return str;
    }
    //!< 末尾のスラッシュを削除
    public static string RemoveSlashTail(string str)
    {
        if (str == string.Empty) { return string.Empty; }
        // Removes only one trailing slash: "a//" becomes "a/".
        if (str[str.Length - 1] == '/')
        {
            return str.Substring(0, str.Length - 1);
        }
        return str;
    }

    public static int StringToIntDef(string str, int def)
    {
        try
        {
            // Convert.ToInt32 turns a null string into 0, so null gives 0 rather than def; only
            // malformed or out-of-range text falls back to def.
            return Convert.ToInt32(str);
        }
        catch (System.Exception)
        {
        }
        return def;
    }
    public static float StringToFloatDef(string str, float def)
    {
        try
        {
            // Parsed with the current culture, so the decimal separator follows the device locale.
            return Convert.ToSingle(str);
        }
        catch (System.Exception)
        {
        }
        return def;
    }
    public static long StringToLongDef(string str, long def)
    {
        try
        {
            // Same rules as StringToIntDef, over the 64-bit range.
            return Convert.ToInt64(str);
        }
        catch (System.Exception)
        {
        }
        return def;
    }
    public static int StringToInt(string str, bool catchexception = true)
    {
        if(catchexception)
        {
            try
            {
                return Convert.ToInt32(str);
            }
            catch (System.Exception e)
            {
                DebugTool.LogError(string.Format("str:{0} error:{1}", str, e));
            }
        }
        return Convert.ToInt32(str);
    }
    public static long StringToLong(string str, bool catchexception = true)
    {
        if (catchexception)
        {
            try
            {
                return Convert.ToInt64(str);
            }
            catch (System.Exception e)
            {
                DebugTool.LogError(string.Format("str:{0} error:{1}", str, e));
            }
        }
        return Convert.ToInt64(str);
    }

    public static float StringToFloat(string str, bool catchexception = true)
    {
        if(catchexception)
        {
            try
            {
                return Convert.ToSingle(str);
            }
            catch (System.Exception e)
            {
                DebugTool.LogError(string.Format("str:{0} error:{1}", str, e));
            }
        }
        return Convert.ToSingle(str);
    }

    public static string ReplaceMapString(string str, Dictionary<string, string> varmap, bool lower = false)
    {
        //置換パラメータを探す
        MatchCollection matches = replaceStringRexex.Matches(str);
        // With no placeholder at all, the input string itself is returned.
        if (matches.Count == 0) { return str; }

        StringBuilder sb = new StringBuilder();

        //置換処理
        int prevIndex = 0;
        foreach (Match m in matches)
        {
            // Copies the literal text between the previous match and this one.
            if (m.Index - prevIndex > 0)
            {
                sb.Append(str.Substring(prevIndex, m.Index - prevIndex));
            }

            // $$ is an escape that outputs a single $.
            if (m.Value == "$$")
            {
                sb.Append("$");
            }
            else
            {
                //Values内を検索
                var key = m.Value.Substring(2, m.Value.Length - 3);
                // Strips the leading ${ and trailing }, so ${Name} gives Name; lower affects only
                // the lookup key, not the text kept on a miss.
                if (lower) {　key = key.ToLower(); }
                string val;
                if (varmap.TryGetValue(key, out val))
                {
                    sb.Append(val);
                }
                else
                {
                    // An unknown key leaves the placeholder in the output as written.
                    sb.Append(m.Value);
                }
            }

            // Advances past the match; for example "a${x}b$$" with x mapped to "1" gives "a1b$".
            prevIndex = m.Index + m.Length;
        }

        //残りをいれる
        sb.Append(str.Substring(prevIndex));
        return sb.ToString();
    }

    //!< ソート（崩れるかビルド構成で変わると大問題）
    public static void StableSort<T>(List<T> list) where T : IComparable
    {
        // Insertion sort: an element moves left only past strictly greater items, so equal items
        // keep their original order.
        for (int i = 1; i < list.Count; i++)
        {
            int j;
            T key = list[i];
            for (j = i; j > 0 && list[j - 1].CompareTo(key) > 0; j--)
            {
                list[j] = list[j - 1];
            }
            list[j] = key;
        }
    }

    /// <summary>
    /// 配列を文字列に変換する。
    /// </summary>
    public static string ArrayToString<T>(T[] array)
    {
        // Elements are joined by commas inside brackets with no spaces: {1,2,3} gives "[1,2,3]"
        // and an empty array gives "[]".
        string str = "[";
        for (int i = 0; i < array.Length; i++)
        {
            str += array[i];
            if (i != (array.Length - 1))
            {
                str += ",";
            }
        }
        str += "]";
        return str;
    }

    public static Color CreateColorFromRGB(int r, int g, int b, float alpha = 1.0f)
    {
        // Channels are divided by 255, so 255 maps to 1.0 and 128 to about 0.502; alpha is passed
        // through as given.
        return new Color(r / 255.0f, g / 255.0f, b / 255.0f, alpha);
    }


    /**
    * @brief バイトサイズ指定で文字カット
    * @param src カットする文字列
    * @param byteSize 切りたいバイト数（半角:1byte、全角:2byte）
    * @param encode 文字エンコード
    ***/
    public static string CutStr(string src, int byteSize, Encoding encode)
    {
        char[] chars = src.ToCharArray();
        int totalByte = 0;

        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < src.Length; index++)
        {
            char c = src[index];

            int i = (int)c;
            // A char code above 128 counts as two bytes, anything else as one. Example: byteSize 5
            // on "ab" plus two chars above 128 gives totals 1, 2, 4, 6, so three characters are
            // kept.
            if (i > 128)
            {
                totalByte += 2;
            }
            else
            {
                totalByte += 1;
            }

            //もしバイト数が指定のサイズを超えてしまったら抜ける
            if (totalByte > byteSize)
            {
                break;
            }

            stringBuilder.Append(c);
        }

        return stringBuilder.ToString();
    }

    /**
     * @brief 指定文字列をを半角のみに変換
     * @param src 変換する文字列
     **/
    public static string Replace2ByteCharacter(string src)
    {
        char[] chars = src.ToCharArray();

        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < src.Length; index++)
        {
            char c = src[index];

            int i = (int)c;
            // Drops every char with a code above 128.
            if(i > 128)
            {
                continue;
            }

            stringBuilder.Append(c);
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// リストを区切り文字で連結して文字列に変換する。
    /// </summary>
    /// <param name="delimiter">区切り文字</param>
    /// <param name="list">変換するリスト</param>
    /// <returns>連結した文字列</returns>
    public static string JoinAndConvertToString<T>(string delimiter, List<T> list)
    {
        StringBuilder sb = new StringBuilder();
        bool is_first = true;
        foreach (T value in list)
        {
            // The delimiter goes before every item except the first, so a one-item list has none
            // and an empty list gives an empty string.
            if (is_first)
            {
                is_first = false;
            }
            else
            {
                sb.Append(delimiter);
            }
            sb.Append(value.ToString());
        }

        return sb.ToString();
    }

    /// <summary>
    /// 指定文字数以上の場合はカット
    /// </summary>
    /// <param name="src">カットする文字列</param>
    /// <param name="size">最大文字数</param>
    /// <param name="suffix">カットした場合に末尾に付ける文字列</param>
    /// <returns>カット後の文字列</returns>
    public static string CutAndConvertStr(string src, int size, string suffix = "…")
    {
        var result = src;
        // The result is size characters long: size - 1 original characters plus the default
        // one-character suffix. Example: a 10-char string with size 5 keeps 4 characters and adds
        // ….
        if (src.Length > size)
        {
            result = src.Remove(size - 1);
            result += suffix;
        }

        return result;
    }

    public static string RemoveInvalidCharacter(string characters, UIFont uifont, string replaceStr = "？")
    {
        StringBuilder tempStringBuilder = new StringBuilder();

        Char tempChar;
        foreach (Char c in characters)
        {
            tempChar = c;
            Vector2 size = uifont.CalculatePrintedSize(tempChar.ToString(), false, UIFont.SymbolStyle.None);
            // A character whose printed width in the font is under 0.01 is treated as unsupported
            // and collected.
            if (size.x < 0.01)
            {
                tempStringBuilder.Append(c);
            }
        }

        string cs = tempStringBuilder.ToString();
        // ★ 入力された文字を‘置き換え文字’に置き換える
        foreach(var c in cs)
        {
            // Every occurrence of each collected character is replaced, so duplicates in cs only
            // repeat work.
            characters = characters.Replace(c.ToString(), replaceStr);
        }

        // Straight double and single quotes are swapped for typographic ones.
        characters = characters.Replace("\"","”");
        characters = characters.Replace("'", "’");

        // 空白のみの場合は空文字を返す
        string test_str = characters.Replace(" ", string.Empty);
        test_str = test_str.Replace("　", string.Empty);
        // Half-width and full-width spaces are ignored only for this test, so all-space input
        // returns empty while other text keeps its spaces.
        if (test_str.Length < 1)
        {
            return string.Empty;
        }

        return characters;
    }

    /// <summary>
    /// インプット時の共通設定　（値のチェック等の処理設定）
    /// </summary>
    /// <param name="uiInputObject">チェックするInputのゲームオブジェクト</param>
    /// <param name="onInputChanged">入力が変更されたときに呼ばれるコールバック</param>

    public static void UIInputSetupCommonChecker(
        GameObject uiInputObject
        , UIInputChecker.OnInputChangedDelegate onInputChanged = null)
    {
        if (uiInputObject == null)
        {
            DebugTool.LogWarning("GameObject が NULL です．確認してください．");
            return;
        }

        // Reuses a checker already on the object, then initializes it with the callback, which may
        // be null.
        var uiInputChecker = Util.AddComponentIfNotExist<UIInputChecker>(uiInputObject);
        uiInputChecker.Initialize(onInputChanged);
    }


    //!< アイテム名取得
    public static string GetItemName(CardInfo cardInfo, int num = 0)
    {
        string result = string.Empty;

        // The rarity name comes from the master row for the card's rarity and mode; a card named N
        // with num 3 yields "[rarity_name]Nx3", and num 0 or less omits the count.
        MasterDBCardRarity.Row row = MasterDBCardRarity.ByCardRarity(cardInfo.rarity, cardInfo.cardMode);
        result += "[" + row.rarity_name + "]";
        result += cardInfo.name;

        // 個数計算
        if (num > 0)
        {
            result += "x";
            result += num.ToString();
        }

        return result;
    }

    //!< アイテム名取得
    public static string GetItemName(MasterDB.Currency currency, int num = 0)
    {
        string result = string.Empty;

        // Orb and Point currencies put the count before the name ("5" then currency_name); others
        // append "x5" after it; num 0 or less shows only the name.
        if (
            currency.currency_type == (int)MasterDB.CurrencyDefine.CurrencyType.Orb
            || currency.currency_type == (int)MasterDB.CurrencyDefine.CurrencyType.Point
            )
        {
            // 個数計算
            if (num > 0)
            {
                result += num.ToString();
            }
            result += currency.currency_name;
        }
        else
        {
            result += currency.currency_name;

            // 個数計算
            if (num > 0)
            {
                result += "x";
                result += num.ToString();
            }
        }
        return result;
    }
}
