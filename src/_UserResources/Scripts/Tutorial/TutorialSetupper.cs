/*
 * Creates the tutorial from a prefab and starts its Initialize coroutine at StartPhase, at most
 * once. Run does the creation and starts the coroutine on this component. MyDestroy asks the
 * tutorial to tear itself down, then destroys its GameObject and calls the given callback.
 */
using UnityEngine;


using SollaVan.Playing;

/// <summary>
/// チュートリアルの準備から貼り付けまでを担当する。
/// </summary>
public class TutorialSetupper : MonoBehaviour
{
    public TutorialMain PrefabTutorial;
    public TutorialMain.PHASE StartPhase;

    public bool IsTutorialEnd
    {
        // Reports the tutorial as finished while none has been created.
        get { return (_Tutorial == null) ? true : _Tutorial.IsTutorialEnd; }
    }

    private bool _IsTutorialEnd;
    private bool _IsInitialized;
    private TutorialMain _Tutorial;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void _Initialize(System.Action initCallback, System.Action endCallback)
    {
        _Tutorial = Util.Instantiate<TutorialMain>(PrefabTutorial);
        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(_Tutorial.Initialize(StartPhase, initCallback, endCallback));

        _IsInitialized = true;
    }

    public void Run(System.Action initCallback, System.Action endCallback)
    {
        // Repeated calls are ignored, so callbacks passed after the first run are never used.
        if (_IsInitialized == false)
        {
            _Initialize(initCallback, endCallback);
        }
    }

    /// <summary>
    /// 自分を破棄する
    /// </summary>
    /// <param name="callback"></param>
    public void MyDestroy(System.Action callback)
    {
        _Tutorial.MyDestroy(() =>
        {
            Util.Destroy(_Tutorial.gameObject);
            callback();
        });
    }
}
