/*
 * Drives the tag-battle menu by switching among its child step panels and popups, and it persists
 * the battle config. Initialize finds or adds each panel component by child name, gives each panel
 * this menu, hides them all, clears the partner and loads the config from PlayerPrefs. The
 * InitAndSeek methods rerun Initialize before showing a screen. Each step's Show method activates
 * one panel, toggles the black backdrop and sets back-button targets, while the popups open over
 * the current step. PartnerUserInfo must be set before the sending and card-select screens read
 * it.
 */
using System;
using System.Text;
using UnityEngine;
using PelveTor.MenuPanel;
using PelveTor.Data;
using PelveTor.Connection;

namespace PelveTor
{
    // 対戦用フィールドTOPページを管理するクラスです
    public class TagBattleMenuTop : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key that holds the config as LitJson JSON; LoadConfig reads it and
        /// SaveConfig writes it.
        /// </summary>
        private const string PREFS_CONFIG = "TAG_MODE_CONFIG";

        // ステップごとのオブジェクト
        public TagBattlePanelTop _ObjMenuItemTop;
        public TagBattlePanelWaitingList _ObjMenuItemWaitingList;
        public TagBattlePanelWaiting _ObjMenuItemWaiting;
        public TagBattlePanelSending _ObjMenuItemSending;
        public TagBattlePanelCardSelect _ObjMenuItemCardSelect;
        public TagBattleConfigPopup _ObjConfigPop;
        public TagBattleTeamInfoPopup _ObjTeamInfoPopup;
        public TagBattlePanelFriendRequest _ObjFriendRequest;

        // その他コンポーネント
        public GameObject _ObjMenuBlack;


        /// <summary>
        /// 対戦相手のユーザ情報 (Receivedパケット受信後に設定される)
        /// </summary>
        public TagBattleUserInfo PartnerUserInfo
        {
            get{ return _PartnerUserInfo;}
            set{ _PartnerUserInfo = value;}
        }
        /// <summary>
        /// Cleared on every Initialize, so the partner must be set again after InitAndSeekTop or
        /// InitAndSeekWaiting.
        /// </summary>
        private TagBattleUserInfo _PartnerUserInfo = null;

        /// <summary>
        /// 設定情報
        /// </summary>
        public TagBattleConfigInfo ConfigInfo
        {
            get{ return _ConfigInfo; }
        }
        /// <summary>
        /// Null until LoadConfig runs inside Initialize. After that it holds either parsed,
        /// validated data or a freshly initialized default.
        /// </summary>
        private TagBattleConfigInfo _ConfigInfo = null;

        // Init.
        public void Initialize()
        {
            // The child names must match the hierarchy exactly, including the space in "Panel
            // (TeamSetting)" and "Panel (TeamInfo)".
            _ObjMenuItemTop = Util.FindAndAddComponentIfNotExist<TagBattlePanelTop>(this.gameObject, "Panel(Top)");
            _ObjMenuItemWaitingList = Util.FindAndAddComponentIfNotExist<TagBattlePanelWaitingList>(this.gameObject, "Panel(WaitingList)");
            _ObjMenuItemWaiting = Util.FindAndAddComponentIfNotExist<TagBattlePanelWaiting>(this.gameObject, "Panel(Waiting)");
            _ObjMenuItemSending = Util.FindAndAddComponentIfNotExist<TagBattlePanelSending>(this.gameObject, "Panel(Sending)");
            _ObjMenuItemCardSelect = Util.FindAndAddComponentIfNotExist<TagBattlePanelCardSelect>(this.gameObject, "Panel(CardSelect)");
            _ObjConfigPop = Util.FindAndAddComponentIfNotExist<TagBattleConfigPopup>(this.gameObject, "Panel (TeamSetting)");
            _ObjTeamInfoPopup = Util.FindAndAddComponentIfNotExist<TagBattleTeamInfoPopup>(this.gameObject, "Panel (TeamInfo)");
            _ObjFriendRequest = Util.FindAndAddComponentIfNotExist<TagBattlePanelFriendRequest>(this.gameObject, "Panel(FriendRequestDialog)");
            _ObjMenuBlack = Util.Find(this.gameObject, "PanelBlack", true);

            // Every panel gets its reference back to this menu before any of them is shown.
            _ObjMenuItemTop.Initialize(this);
            _ObjMenuItemWaitingList.Initialize(this);
            _ObjMenuItemWaiting.Initialize(this);
            _ObjMenuItemSending.Initialize(this);
            _ObjMenuItemCardSelect.Initialize(this);
            _ObjConfigPop.Initialize(this);
            _ObjTeamInfoPopup.Initialize(this);

            _ObjFriendRequest.Initialize(this);

            // All steps and popups start hidden, so a Show method must run afterwards to make one
            // visible.
            _ObjMenuItemTop.gameObject.SetActive(false);
            _ObjMenuItemWaitingList.gameObject.SetActive(false);
            _ObjMenuItemWaiting.gameObject.SetActive(false);
            _ObjMenuItemSending.gameObject.SetActive(false);
            _ObjMenuItemCardSelect.gameObject.SetActive(false);
            _ObjMenuBlack.SetActive(false);
            _ObjConfigPop.gameObject.SetActive(false);
            _ObjTeamInfoPopup.gameObject.SetActive(false);
            _ObjFriendRequest.gameObject.SetActive(false);

            // 初期化
            _PartnerUserInfo = null;

            LoadConfig();
        }

        // 設定の初期化
        private void InitConfig()
        {
            _ConfigInfo = new TagBattleConfigInfo();
            _ConfigInfo.Initialize();
        }
        
        // 設定の読み込み
        private void LoadConfig()
        {
            try{
                string jsonString = PlayerPrefsManager.GetString(PREFS_CONFIG, string.Empty);
                // An empty saved string means nothing has been stored yet, so defaults are used. A
                // stored string is parsed and then passed through Validate.
                if(jsonString.Length > 0){
                    this._ConfigInfo = LitJson.JsonMapper.ToObject<TagBattleConfigInfo>(jsonString);
                    this._ConfigInfo.Validate();
                }else{
                    InitConfig();
                }
            }catch(System.Exception e){
                DebugTool.LogError(e.Message);
                InitConfig();
            }
        }

        // 設定情報を保存する.
        public void SaveConfig(TagBattleConfigInfo configInfo)
        {
            // A null argument leaves both the current config and the stored JSON unchanged.
            if(configInfo == null){ return; }
            
            // 有効な値か調べる.
            configInfo.Validate();
            this._ConfigInfo = configInfo;
            
            string jsonString = LitJson.JsonMapper.ToJson(_ConfigInfo);
            PlayerPrefsManager.SetString(PREFS_CONFIG, jsonString);
            // PlayerPrefs.Save writes the prefs to disk right away instead of waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }

        // オブジェクトの破棄
        public void MyDestroy()
        {
            _ObjMenuItemCardSelect.MyDestroy();
            Util.Destroy(_ObjMenuItemTop.gameObject);
            _ObjMenuItemWaitingList.MyDestroy();
            Util.Destroy(_ObjMenuItemWaitingList.gameObject);
            _ObjMenuItemWaiting.MyDestroy();
            Util.Destroy(_ObjMenuItemWaiting.gameObject);
            _ObjMenuItemSending.MyDestroy();
            Util.Destroy(_ObjMenuItemSending.gameObject);
            _ObjMenuItemCardSelect.MyDestroy();
            Util.Destroy(_ObjMenuItemCardSelect.gameObject);
            _ObjConfigPop.MyDestroy();
            Util.Destroy(_ObjConfigPop.gameObject);
            _ObjTeamInfoPopup.MyDestroy();
            Util.Destroy(_ObjTeamInfoPopup.gameObject);
        }

        // Top画面を初期化して表示する.
        public void InitAndSeekTop()
        {
            // Rerunning Initialize hides every panel, clears the partner and reloads the config
            // before the screen is shown.
            Initialize();
            ShowTop();
        }

        // Waiting画面を初期化して表示する.
        public void InitAndSeekWaiting()
        {
            Initialize();
            ShowWaiting();
        }
        

        // Top画面の表示.
        public void ShowTop()
        {
            // The top panel's own Show handles its activation; this method hides the other steps
            // and turns the backdrop off.
            _ObjMenuItemTop.Show();
            _ObjMenuItemWaitingList.gameObject.SetActive(false);
            _ObjMenuItemWaiting.gameObject.SetActive(false);
            _ObjMenuItemSending.gameObject.SetActive(false);
            _ObjMenuItemCardSelect.gameObject.SetActive(false);
            _ObjMenuBlack.SetActive(false);

            // The back-button state is reset first. Then the main object's OnButtonQuest and the
            // top panel's OnButtonBack are registered, in that order.
            BackButtonController.Reset();
            BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonQuest");
            BackButtonController.SetTarget(_ObjMenuItemTop.gameObject, "OnButtonBack");

            TutorialPanel.checkTutorial(TutorialPanel.TutorialSituation.Tag);
        }

        // 待機中画面の表示.
        public void ShowWaiting()
        {
            _ObjMenuItemTop.gameObject.SetActive(false);
            _ObjMenuItemWaitingList.gameObject.SetActive(false);
            _ObjMenuItemWaiting.gameObject.SetActive(true);
            _ObjMenuItemSending.gameObject.SetActive(false);
            _ObjMenuItemCardSelect.gameObject.SetActive(false);
            _ObjMenuBlack.SetActive(true);

            BackButtonController.Reset();
            // The wait runs as a coroutine on this component, so it stops if this object is
            // deactivated or destroyed.
            StartCoroutine( _ObjMenuItemWaiting.StartWait(main.mainObj.TagMinimumInfo)  );
        }
        
        // 待機者一覧画面の表示.(ホスト)
        public void ShowWaitingList()
        {
            _ObjMenuItemTop.gameObject.SetActive(false);
            _ObjMenuItemWaitingList.gameObject.SetActive(true);
            _ObjMenuItemWaiting.gameObject.SetActive(false);
            _ObjMenuItemSending.gameObject.SetActive(false);
            _ObjMenuItemCardSelect.gameObject.SetActive(false);
            _ObjMenuBlack.SetActive(true);

            // Unlike ShowTop and ShowWaiting, this method does not reset BackButtonController; it
            // only gives the list panel its target.
            BackButtonController.SetTarget(_ObjMenuItemWaitingList.gameObject, "OnButtonBack");

            _ObjMenuItemWaitingList.StartSearch();

        }

        // 待機者一覧画面の表示.(クライアント)
        public void ShowWaitingClient(TagBattleUserInfo hostUserInfo, TagBattleUserInfo clientUserInfo, TagBattlePhaseManagerClient manager)
        {
            _ObjMenuItemTop.gameObject.SetActive(false);
            _ObjMenuItemWaitingList.gameObject.SetActive(false);
            _ObjMenuItemWaiting.gameObject.SetActive(true);
            _ObjMenuItemSending.gameObject.SetActive(false);
            _ObjMenuItemCardSelect.gameObject.SetActive(false);
            _ObjMenuBlack.SetActive(true);

            _ObjMenuItemWaiting.StartWaitClient(hostUserInfo, clientUserInfo, manager);
        }
        
        // 送信画面の表示.
        public void ShowSending()
        {
            _ObjMenuItemTop.gameObject.SetActive(false);
            _ObjMenuItemWaitingList.gameObject.SetActive(false);
            _ObjMenuItemWaiting.gameObject.SetActive(false);
            _ObjMenuItemSending.Show();
            _ObjMenuItemCardSelect.gameObject.SetActive(false);
            _ObjMenuBlack.SetActive(true);

            BackButtonController.SetTarget(_ObjMenuItemSending.gameObject, "OnButtonBack");

            // Passes the current partner, which is still null if PartnerUserInfo has not been set
            // since Initialize.
            _ObjMenuItemSending.SetPartnerInfo(_PartnerUserInfo);
        }

        // パーティを選択する画面の表示
        public void ShowCardSelect()
        {
            _ObjMenuItemTop.gameObject.SetActive(false);
            _ObjMenuItemWaitingList.gameObject.SetActive(false);
            _ObjMenuItemWaiting.gameObject.SetActive(false);
            _ObjMenuItemSending.gameObject.SetActive(false);
            _ObjMenuItemCardSelect.gameObject.SetActive(true);
            _ObjMenuBlack.SetActive(true);

            BackButtonController.SetTarget(_ObjMenuItemCardSelect.gameObject, "OnButtonBack");

            // Requires PartnerUserInfo to be set, because its UserId is read directly here.
            _ObjMenuItemCardSelect.ListReset(_PartnerUserInfo.UserId);
        }

        // このパーティでの設定画面の表示
        public void ShowConfigPopup()
        {
            // The popup opens without hiding the current step panel.
            _ObjConfigPop.Show();
        }

        // このパーティの情報画面の表示
        public void ShowTeamInfo(TagBattleUserInfo userInfo)
        {
            // The popup fills itself from userInfo and registers its own back-button target.
            _ObjTeamInfoPopup.Show(userInfo);
        }

        // このパーティの情報画面を閉じる
        public void HideTeamInfo()
        {
            _ObjTeamInfoPopup.Hide();
        }


        // Bluetooth通信周りをリセットする.
        public void ResetBluetooth()
        {
            // Only these two panels get MyDestroy, and their GameObjects are not destroyed.
            _ObjMenuItemWaitingList.MyDestroy();
            _ObjMenuItemWaiting.MyDestroy();
        }

        // フレンド申請画面を表示する
        public void ShowFriendRequest(TagBattleUserInfo userInfo, bool sendable)
        {
            _ObjFriendRequest.Show(userInfo, sendable);
        }
    }

}
