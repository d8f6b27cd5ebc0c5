/*
 * Shows maintenance, client-update or data-update screens. startManager launches a coroutine that
 * waits each frame until another part of the program sets one of the static flags isMaintenance,
 * isVersionup or isResourceup. It then runs the matching flow, where maintenance outranks
 * version-up and version-up outranks resource-up. On the title screen, maintenance shows an
 * instantiated panel with server text and banners, and its reload button calls loginRetry after a
 * 60-second cooldown. The static saveCommand, writeCommand and loadCommand methods keep one
 * URL/parameter pair in statics and in PlayerPrefsManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MaintenanceManager : MonoBehaviour
{
    public enum Place {
        Title,
        Main,
        Tutorial
    }

    public enum Button
    {
        None,
        Decide
    }

    public enum DispType
    {
        Normal,//通常
        Maintenance,//メンテナンス
        BetaEnd,//ベータ終了のお知らせ
        ServiceEnd,//サービス終了のお知らせ
        SurveyEnd,//アンケート終了のお知らせ
    }

    //////////////////////////
    // メンバ変数
    //////////////////////////
    private const float RETRY_INTERVAL = 60f;	//再トライ待ち時間:1min

    /// <summary>
    /// While true, saveCommand overwrites the stored pair on every call. When it is false, only
    /// calls with force set can replace it.
    /// </summary>
    public static bool isCommandSave = true;
    private static string saveUrl = string.Empty;
    private static string saveParam = string.Empty;

    private GameObject _PrefabInstance = null;//プレハブのインスタンス

    private float _WaitTime = 0f;

    private bool isMaintenanceFirst = true;

    public static MaintenanceManager instance;
    private string buttonString = string.Empty;
    
    /// <summary>
    /// The flags below are static and polled by checkMaintenance, so they can be set from outside
    /// this component. maintenanceCode is passed on to main.SetErrorDialog.
    /// </summary>
    public static int maintenanceCode = 0;
    public static bool isMaintenance = false;
    public static bool isResourceup = false;
    public static bool isVersionup = false;
    /// <summary>
    /// Remembers the place given to the latest startManager call. Both writeCommand and the choice
    /// between the title and main maintenance flows read it.
    /// </summary>
    private static MaintenanceManager.Place callPlace = MaintenanceManager.Place.Title;

    /// <summary>
    /// Set by openShopUrl. ClientVersionUp polls it to add the select handler back again.
    /// </summary>
    private bool setDialogButton = false;
    
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // 時間更新
        if (_WaitTime < RETRY_INTERVAL)
        {
            // Counts up only until the 60-second interval is reached. MaintenanceForTitle sets it
            // back to 0, which starts the cooldown for loginRetry.
            _WaitTime += Time.deltaTime;
        }
    }

    public static void saveCommand(string url, string param, bool force = false)
    {
        if(isCommandSave || force)
        {
            saveUrl = url;
            saveParam = param;
        }
    }

    /// <summary>
    /// Persists only when the current place is Main or force is true, so a call from the title
    /// screen normally leaves the stored values untouched.
    /// </summary>
    public static void writeCommand(bool force = false)
    {
        if(callPlace == MaintenanceManager.Place.Main || force)
        {
            PlayerPrefsManager.SetString("MaintenanceSaveUrl", saveUrl);
            PlayerPrefsManager.SetString("MaintenanceSaveParam", saveParam);
            PlayerPrefsManager.Save();
        }
    }

    /// <summary>
    /// Missing keys come back as empty strings. This does not read saveUrl or saveParam, only what
    /// writeCommand last saved.
    /// </summary>
    public static void loadCommand( ref string url , ref string param )
    {
        url = PlayerPrefsManager.GetString("MaintenanceSaveUrl", string.Empty);
        param = PlayerPrefsManager.GetString("MaintenanceSaveParam", string.Empty);
    }

    void OnButtonMaintenance(GameObject obj)
    {
        DebugTool.Log("OnButtonMaintenance 1");
    }

    /// <summary>
    /// Resets isMaintenance and registers this component as instance before starting the poll. The
    /// buttonName argument is not read here.
    /// </summary>
    public void startManager(MaintenanceManager.Place place, string buttonName)
    {
        isMaintenance = false;
        isMaintenanceFirst = true;
        instance = this;
        callPlace = place;
        buttonString = "OnButtonMaintenance";
        // Starting the coroutine by name means it can also be stopped by name through
        // StopCoroutine.
        StartCoroutine("checkMaintenance");
	}

	IEnumerator checkMaintenance()
	{
        // Yields one frame at a time for as long as all three flags are false, so the flow waits
        // until something else sets a flag.
        while (!isMaintenance && !isVersionup && !isResourceup)
        {
            yield return 0;
        }
        // Hides the gem and card-box panels in the main scene before any dialog appears.
        if(callPlace == MaintenanceManager.Place.Main)
        {
            GameObject target = Util.Find(main.objectUIRoot2D, "Panel(GemPoint)");
            if(target != null)
            {
                target.SetActive(false);
            }
            target = Util.Find(main.objectUIRoot2D, "Panel(CardBox)");
            if (target != null)
            {
                target.SetActive(false);
            }
        }
        if(isMaintenance)
        {
            yield return StartCoroutine(Maintenance());
        }
        else if (isVersionup)
        {
            yield return StartCoroutine(ClientVersionUp());
        }
        else if (isResourceup)
        {
            yield return StartCoroutine(ResourceVersionUp());
        }
        
		yield break;
	}

    /// <summary>
    /// Shows an update dialog with no way out. The loop below never ends, so the coroutine and
    /// dialog stay until the object is destroyed.
    /// </summary>
    IEnumerator ClientVersionUp()
    {
        WebUtil.SetWaitPanel(false);
        
        GameObject cameraObj = Util.Find("UI Root (2D)", "DialogCamera");
        DialogPanel1 dialog = DialogPanel1.ShowDialogBox(cameraObj);
        dialog.messageText = MasterDB.GetMessageSystemByCode("CLIENT_UPDATE");
        dialog.SetButtonText(MasterDB.GetMessageButtonByCode("ACCEPT"));
        dialog.onSelect += this.openShopUrl;

        Vector3 pos = dialog.transform.localPosition;
        pos.z = -100f;
        dialog.transform.localPosition = pos;

        while (true)
        {
            // openShopUrl sets this flag after each press, and the loop then adds the handler
            // again so later presses also open the store page.
            if (setDialogButton)
            {
                setDialogButton = false;
                dialog.onSelect += this.openShopUrl;
            }
            yield return 0;
        }
    }

    IEnumerator ResourceVersionUp()
    {
        // If main.mainObj is not present, nothing is shown and isResourceup stays true.
        if (main.mainObj)
        {
            WebUtil.SetWaitPanel(false);
                GameObject cameraObj = Util.Find("UI Root (2D)", "DialogCamera");
                DialogPanel1 dialog = DialogPanel1.ShowDialogBox(cameraObj);
                dialog.messageText = MasterDB.GetMessageSystemByCode("DATA_UPDATE");
                dialog.SetButtonText(MasterDB.GetMessageButtonByCode("ACCEPT"));
                Vector3 pos = dialog.transform.localPosition;
                pos.z = -100f;
                dialog.transform.localPosition = pos;
                // Waits until any dialog button is chosen. It then removes the dialog, returns to
                // the title via moveTitle and clears the flag.
                while (dialog.selectedButton == DialogPanel1.Button.NONE)
                {
                    yield return 0;
                }
                GameObject.Destroy(dialog.gameObject);
                main.mainObj.moveTitle();
                isResourceup = false;

        }
        yield break;
    }

    IEnumerator Maintenance()
    {
        // Runs first, so when called from Main the command saved through saveCommand is persisted
        // before the maintenance screen appears.
        writeCommand();
        if(callPlace == Place.Title)
        {
            yield return StartCoroutine(MaintenanceForTitle());
        }
        else
        {
            yield return StartCoroutine(MaintenanceForMain());
        }
        
    }

    /// <summary>
    /// Fetches the maintenance info, fills the hidden Anchor_maintenance panel with the message
    /// text and banners, wires the reload button to loginRetry, and then shows the panel.
    /// </summary>
    IEnumerator MaintenanceForTitle()
    {
        loadPrefab();

        WWW wwwBanner = null;
        DispType dispType = DispType.Normal;
        string dispText = string.Empty;

        //プラットフォーム
        int platform = 0;
        platform = 2;
        
        WebFunc.InfoMaintenanceA(platform);
        while (WebUtil.WaitCheck(false)) { yield return 0; }
        // A non-zero result ends the coroutine with the panel still inactive, so nothing is shown.
        if(WebUtil.ResponseData(WebUtil.GetMaintenanceData)!= 0)
        {
            yield break;
        }
        WebUtil.SetWaitPanel(false);

        // The server's maintenance_flag integer is cast straight to DispType. It is stored here
        // but nothing below reads it.
        dispType = (DispType)WebUtil.maintenanceData.maintenance_flag;
        dispText = WebUtil.maintenanceData.maintenance_message;

        GameObject obj = Util.Find("UI Root (2D)", "Anchor_maintenance");
        UILabel labelTmp = Util.FindAndGetComponent<UILabel>(obj, "TextRoot/Explain");
        labelTmp.text = dispText;

        Banner banner = Util.Find(obj, "Banner").GetComponent<Banner>();
        yield return StartCoroutine(banner.SetBannerList(WebUtil.maintenanceData.banner_info, 4));


        // UIButtonMessage sends the named message to target, so pressing reload calls loginRetry
        // on this component.
        UIButtonMessage messageTmp = Util.FindAndGetComponent<UIButtonMessage>(obj, "BackgroundDeco/Sprite (ReloadBtn)");
        messageTmp.functionName = "loginRetry";
        messageTmp.target = this.gameObject;


        // Resetting here makes the reload button do nothing until Update has counted a full 60
        // seconds.
        _WaitTime = 0f;

        WebUtil.SetWaitPanel(false);
        obj.SetActive(true);

    }

    IEnumerator MaintenanceForMain()
    {
        main.SetErrorDialog(MaintenanceManager.maintenanceCode);
        WebUtil.SetWaitPanel(false);
        yield break;
    }

    /// <summary>
    /// Builds the panel at most once per component. Later calls return early because
    /// _PrefabInstance has been set.
    /// </summary>
    void loadPrefab()
    {
        if (_PrefabInstance != null) { return; }

        GameObject cameraObj = Util.Find("UI Root (2D)", "DialogCamera");
        GameObject prefab = Util.ResourceLoad<GameObject>("Prefab/information/Anchor_maintenance_banner");
        GameObject obj = Util.Instantiate<GameObject>(prefab);
        // This name is what MaintenanceForTitle and loginRetry search for under UI Root (2D).
        obj.name = "Anchor_maintenance";
        obj.SetActive(false);

        Vector3 vec = obj.transform.localPosition;
        vec.z = -100f;
        obj.transform.localPosition = vec;
        
        Util.AddChildKeepLocalParam(cameraObj, obj);

        // プレハブ本体
        _PrefabInstance = prefab;
    }

    void openShopUrl(DialogPanel1.Button button)
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.android.cardbattle");
        setDialogButton = true;
    }

    /// <summary>
    /// Ignores presses until _WaitTime reaches RETRY_INTERVAL. After that it hides the panel,
    /// clears isMaintenance and restarts the wait loop, so the screen comes back if a later check
    /// sets the flag again.
    /// </summary>
    void loginRetry()
    {

        // 時間チェック
        if (_WaitTime < RETRY_INTERVAL)
        {
            return;
        }

        //飛んでいい
        GameObject obj = Util.Find("UI Root (2D)", "Anchor_maintenance");
        if (obj != null)
        {
            obj.SetActive(false);
        }
        isMaintenance = false;
        StartCoroutine("checkMaintenance");
        
        // メンテ画面非表示
        this.gameObject.SendMessage("OnButtonLoginRetry");

    }
}
