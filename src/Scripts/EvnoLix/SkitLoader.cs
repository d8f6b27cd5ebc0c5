/*
 * Coroutine loader for skits. On the first call, or when isInit is true, it reads the master CSV
 * into a table keyed by event_id. After that, for each requested ID found in that table, it loads
 * the event file, parses the rows into a SkitInfo, and collects sound IDs that AudioController
 * does not treat as valid. Those IDs are loaded through the audio toolkit before the state becomes
 * COMPLETE. The caller has to keep stepping the returned IEnumerator, for example as a Unity
 * coroutine, and read EventInfoList only once IsComplete is true.
 */
using System.Collections.Generic;
using System.Collections;
using EvnoLix.Csv;

namespace EvnoLix
{
    public class SkitLoader
    {
        /// <summary>
        /// Both the master file and each event_file column value are resolved under this directory.
        /// </summary>
        private const string RootDir = "/Archive/Skit/";                            // マスターファイルのディレクトリ
        private const string MainDataFile = "master.csv";                           // マスターデータファイル（csv形式のイベント情報）
 
        /// <summary>
        /// Set to LOADING when Loading starts and to COMPLETE at its end. Calling Loading again
        /// resets it to LOADING until that run finishes.
        /// </summary>
        protected STATE _State;
        /// <summary>
        /// Master rows keyed by event_id. This table stays between calls, so later calls skip
        /// reading the master file unless isInit is true.
        /// </summary>
        protected Dictionary<int, CommandMainData> _HashMainData;                   // 一時リスト
        protected List<SkitInfo> _EventInfoList;                                    // Eventデータ
 
        protected enum STATE {
            NONE = 1,
            LOADING,
            COMPLETE,
            FAILED,
        }
 
#region 公開メソッド
        public SkitLoader() {
            AssetResource.Initialize();
 
            _State = STATE.NONE;
            _HashMainData = null;
            _EventInfoList = null;
        }
 
        /// <summary>
        /// Resource Event Data
        /// </summary>
        public List<SkitInfo> EventInfoList {
            get { return _EventInfoList; }
        }

        public bool IsComplete {
            get { return _State == STATE.COMPLETE; }
        }
 
        /// <summary>
        /// event data setup!
        /// </summary>
        /// <param name="eventList">Event ids.</param>
        /// <param name="isInit">Reload the master data.</param>
        public IEnumerator Loading(List<int> eventList, bool isInit = false) 
        {
            _State = STATE.LOADING;
 
            // Each frame of the wait yields until the asset holder's completion callback clears
            // the flag.
            if( (_HashMainData == null) || (isInit==true) ) {
                // Load Master Data
                var loader = new AssetHolder( AssetResource.assetLoader );
                var masterKey = RootDir + MainDataFile;
                loader.AddLoadAsset( masterKey );
 
                bool isMasterDataload = true;
                loader.StartLoadAsset(() => {
                 isMasterDataload = false;
             });
 
            while(isMasterDataload) {
                yield return 0;
            }
 
                // Dictionary.Add throws ArgumentException when two master rows share an event_id.
                // If the master text is null, the table stays empty and no requested ID will
                // match.
                _HashMainData = new Dictionary<int,CommandMainData>();
                string masterCsv = loader.GetString(masterKey);
                if( masterCsv != null ) {
                    List<CommandMainData> SheetRow = CSVUtil.ToObject<CommandMainData>(masterCsv);
                    SheetRow.ForEach( row => {
                        _HashMainData.Add(row.event_id, row);
                    });
                }
                loader.Clear();
                loader =  null;
            }
 
            // Collect Resource Data
            var loader2 = new AssetHolder( AssetResource.assetLoader );
            // A new list is created on every call, so an earlier result is replaced and not added
            // to.
            _EventInfoList = new List<SkitInfo>();
 
            bool IsEventList = false;
            // IDs with no master row are skipped without notice. An ID listed twice gives two
            // SkitInfo entries for the same file.
            foreach(int id in eventList) {
                if( _HashMainData.ContainsKey(id) == true ) {
                    var mdata = (CommandMainData)null;

                    // marge
                    _HashMainData.TryGetValue(id, out mdata);
                    loader2.AddLoadAsset(RootDir + mdata.event_file);
                    IsEventList = true;

                    var tdata = new SkitInfo();
                    tdata.MainData = mdata;
                    _EventInfoList.Add(tdata);
                }
            }
 
            var bufAudioIds = new List<string>();

            // Loading is started only when at least one ID matched. Otherwise the event list stays
            // empty.
            if( IsEventList == true) {
                bool isLoad = true;
                loader2.StartLoadAsset(() => {
                    isLoad = false;
                });
                while(isLoad) {
                    yield return 0;
                }
 
                foreach( SkitInfo edata in _EventInfoList) {
                    string dataStr = loader2.GetString(RootDir + edata.MainData.event_file);
                    // When the file's text is missing, that SkitInfo keeps Commands as null.
                    if( dataStr != null) {
                        edata.Commands = new List<CommandData>();
 
                        List<CommandData> commandDatas = CSVUtil.ToObject<CommandData>(dataStr);
                        commandDatas.ForEach( row => {
                            // For music, voice and effect rows, the message column carries the
                            // audio ID. IDs that the controller does not report as valid are
                            // gathered so they can be loaded together below. Every row is still
                            // added to Commands.
                            switch(row.type) {
                                case (int)CommandData.TYPE.Sound_Music:
                                case (int)CommandData.TYPE.Sound_Voice:
                                case (int)CommandData.TYPE.Sound_Effect:
                                    if( AudioController.IsValidAudioID(row.message) == false) {
                                        bufAudioIds.Add(row.message);
                                    }
                                    break;                                        
                            }
                            edata.Commands.Add(row);
                        });
                    }
                }
 
            }

            // 音源情報ロード
            if( bufAudioIds.Count > 0) {
                 AudioToolkitRequest.SollavoLoadTempController(bufAudioIds);
                 while( AudioToolkitRequest.SollavoIsLoadingTempController()) {
                    yield return 0;
                 }
            }
 
            _State = STATE.COMPLETE;
        }
#endregion
    }
}
