/*
 * Starts an instant tutorial in one of three modes. Run is ignored while a started tutorial is
 * active. Otherwise the mode selects a load directory and fixed deck-select values, an
 * InstantLoader loads the tutorial object, and InitCallback starts TutorialInstantMain.Initialize
 * on it. The end callback marks the tutorial finished and turns the main 2D UI back on. For
 * FirstQuestPlay only, it then starts a quest scene.
 */
using BraleTor;
using SollaVan.Loader;
using SollaVan.Playing;
using UnityEngine;

public class TutorialInstantSetupper : MonoBehaviour 
{
    #region Inner Types

    public enum Mode
    {
        /// <summary>
        /// None leaves the load directory empty and passes no deck data.
        /// </summary>
        None,
        ChallengeBattleCharaType,
        ChallengeBattleCardType,
        FirstQuestPlay,
    };

    #endregion Inner Types

    #region Member Variables

    private bool _IsTutorialEnd;
    /// <summary>
    /// Guards Run; it is true from the successful InitCallback until the tutorial's end callback.
    /// </summary>
    private bool _IsInitialized;
    private TutorialInstantMain _Tutorial;
    private Mode _Mode;
    private string _LoadDirName;
    private TutorialDeckSelectData _DeckSelectData;
    #endregion Member Variables

    #region Properties

    public bool IsTutorialEnd
    {
        get { return _IsTutorialEnd; }
    }

    #endregion Properties

    #region TutorialSetupper

    #region Initialize

    private void _Initialize(Mode mode)
    {
        DebugTool.Log("インスタントチュートリアル開始");
        main.SetNowLodingPanel(true);
        _Mode = mode;
        _IsTutorialEnd = false;
        InitMode(mode);

        var loader = new InstantLoader();
        loader.Load(_LoadDirName,InitCallback);
    }

    /// <summary>
    /// The fields are reset first so that None leaves an empty directory and null data. The switch
    /// reads _Mode, which _Initialize has just set to this same mode.
    /// </summary>
    private void InitMode(Mode mode)
    {
        _DeckSelectData = null;
        _LoadDirName = string.Empty;
        switch (_Mode)
        {
            case Mode.ChallengeBattleCharaType:
                _LoadDirName = "ChallengeBattleCharaType";
                //DeckSelectData
                _DeckSelectData = new TutorialDeckSelectData();
                // One entry for each of the three team slots that InitDeckSelectPanel fills.
                _DeckSelectData.Set(0, 4200, 2260, 1250, 101015014);
                _DeckSelectData.Set(1, 2150, 2600, 2140, 101012014);
                _DeckSelectData.Set(2, 1250, 4200, 2260, 101016014);
                break;
            case Mode.ChallengeBattleCardType:
                _LoadDirName = "ChallengeBattleCardType";
                _DeckSelectData = new TutorialDeckSelectData();
                _DeckSelectData.Set(0, 4210, 2250, 1260, 101001014);
                _DeckSelectData.Set(1, 4210, 2250, 1260, 101014014);
                _DeckSelectData.Set(2, 4210, 2250, 1260, 101018014);
                break;
            case Mode.FirstQuestPlay:
                _LoadDirName = "FirstQuestPlay";
                //DeckSelectData
                _DeckSelectData = new TutorialDeckSelectData();
                _DeckSelectData.Set(0, 2075, 650, 450, 101001012);
                _DeckSelectData.Set(1, 770, 650, 780, 101003011);
                _DeckSelectData.Set(2, 450, 1620, 650, 101007011);
                break;
        }
    }

    /// <summary>
    /// A null object logs an error, hides the loading panel and leaves _IsInitialized false, so Run
    /// can try again.
    /// </summary>
    private void InitCallback(GameObject tutorialObject)
    {
        if (tutorialObject == null)
        {
            DebugTool.LogError("error");
            main.SetNowLodingPanel(false);
            return;
        }
        else
        {
            _Tutorial = Util.GetComponent<TutorialInstantMain>(tutorialObject);
            // The coroutine is started on this component, so Initialize runs under the setupper's
            // lifetime.
            StartCoroutine(
                _Tutorial.Initialize(() =>
                {
                    _IsTutorialEnd = true;
                    // The loading panel stays up here because a quest scene is started right away
                    // with fixed arguments.
                    if (_Mode == Mode.FirstQuestPlay)//クエストチュートリアルはクエストを続けて起動させる
                    {
                        _Tutorial = null;
                        _IsInitialized = false;
                        main.objectUIRoot2D.SetActive(true);
                        main.SetNowLodingPanel(true);
                        DebugTool.Log("インスタントチュートリアル終了");
                        var quest2 = main.mainObj.GetComponent<Quest2>();
                        StartCoroutine(quest2.QuestSceneStart(0, 1, 1, 1, string.Empty, false, false, false));
                    }
                    else
                    {
                        _Tutorial = null;
                        _IsInitialized = false;
                        main.objectUIRoot2D.SetActive(true);
                        main.SetNowLodingPanel(false);
                        DebugTool.Log("インスタントチュートリアル終了");
                    }
                }, _DeckSelectData, _LoadDirName));
        }
        // Reached only on success; the null branch has already returned.
        _IsInitialized = true;
    }

    #endregion Init

    public void Run(Mode mode)
    {
        if (_IsInitialized)
        {
            return;
        }
        _Initialize(mode);
    }

    #endregion TutorialSetupper
}
