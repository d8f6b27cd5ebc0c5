/*
 * Caches strong-campaign entries fetched from the server, grouped by quest type and then character
 * ID, in one lazily created shared instance. Initialize must run as a coroutine and succeed before
 * the getters return data; until then they log an error and return empty lists. A refetch is
 * skipped for 60 minutes after a success unless isForce is set. The "open" queries keep only
 * entries whose begin ≤ now < end, and GetOpenCampaignValues sums their rates for each stat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Info;

namespace SfsCharacterStrongCampaign
{
    /// <summary>
    /// 特攻演出用のクラス
    /// </summary>
    public class CharacterStrongCampaignManager
    {
        /// <summary>
        /// Starts uninitialized, with the next update time set to now and a 60-minute refresh
        /// interval.
        /// </summary>
        private CharacterStrongCampaignManager()
        {
            _HashCharaCamp = new Dictionary<int, Dictionary<int, List<CharacterStrongCampaignInfo>>>();
            _NextUpdateTime = DateTime.Now;
            _UpdateIntervalSpan = new TimeSpan(0, 60, 0);
            _Initialized = false;
        }

        public enum CampaignType
        {
            /// <summary>
            /// Bit flags, so one entry's type can cover several stats; for example, 3 means HP and
            /// ATK.
            /// </summary>
            HP  = 1 << 0,
            ATK = 1 << 1,
            DEF = 1 << 2,
        }

        /// <summary>
        /// Keys of the dictionary returned by GetOpenCampaignValues; they are separate from the
        /// flag values above.
        /// </summary>
        public const int INDEX_HP  = 1;
        public const int INDEX_ATK = 2;
        public const int INDEX_DEF = 3;
        
        private static CharacterStrongCampaignManager _Instance;

        /// <summary>
        /// questType → charaId → list of every entry for that pair, in response order.
        /// </summary>
        private Dictionary<int , Dictionary<int , List<CharacterStrongCampaignInfo>>> _HashCharaCamp;
        private DateTime _NextUpdateTime;
        private TimeSpan _UpdateIntervalSpan;
        private StrongCampaign.Response _ApiResponse;
        private bool _Initialized;
        
        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns></returns>
        public static CharacterStrongCampaignManager GetInstance()
        {
            if ( _Instance == null ) _Instance = new CharacterStrongCampaignManager();
            return _Instance;
        }

        /// <summary>
        /// 使われる前にAPIからマスタを取ってくる
        /// </summary>
        /// <param name="isForce"></param>
        /// <returns></returns>
        public IEnumerator Initialize( bool isForce = false )
        {
            // 初期化済み & 強制的に新規で取得しないで指定時間内に更新されていない場合は通信しない
            if ( _Initialized == true )
            {
                // The request is skipped only when already initialized, not forced, and still
                // before the next update time.
                if ( isForce == false && _NextUpdateTime > DateTime.Now ) yield break;
            }
            
            StrongCampaign.Request();
    
            while ( Base.WaitCheck(true) )
            {
                yield return 0;
            }
            
            //受信データ
            int responseCode = StrongCampaign.Receive(ref _ApiResponse);

            WebUtil.SetWaitPanel(false);

            // On success the map is rebuilt from scratch, so entries missing from the new response
            // disappear.
            if ( responseCode == 0 )
            {
                // 一旦初期化
                _HashCharaCamp = new Dictionary<int, Dictionary<int, List<CharacterStrongCampaignInfo>>>();

                if ( _ApiResponse != null && _ApiResponse.list != null )
                {
                    foreach ( var info in _ApiResponse.list )
                    {
                        Dictionary<int , List<CharacterStrongCampaignInfo>> dict;
                        // Creates the quest-level and character-level containers on first sight of
                        // each key, then appends the entry.
                        if ( _HashCharaCamp.ContainsKey( info.questType ) )
                        {
                            dict = _HashCharaCamp[info.questType];
                        }
                        else
                        {
                            dict = new Dictionary<int, List<CharacterStrongCampaignInfo>>();
                            _HashCharaCamp.Add( info.questType , dict );
                        }

                        List<CharacterStrongCampaignInfo> list;

                        if ( dict.ContainsKey( info.charaId ) ) list = dict[info.charaId];
                        else
                        {
                            list = new List<CharacterStrongCampaignInfo>();
                            dict.Add( info.charaId , list );
                        }
                        
                        list.Add( info );
                    }
                }
                
                _Initialized = true;
                // The next automatic refresh is allowed one interval after this success.
                _NextUpdateTime = DateTime.Now + _UpdateIntervalSpan;
            }
            else
            {
                // On failure the getters return empty lists until a later Initialize succeeds. The
                // next call always refetches, because the flag is false.
                _Initialized = false;
                DebugTool.LogError( $"特攻キャラクターの情報取得に失敗しています。確認を行ってください。API code={responseCode}" );
            }
        }

        public List<CharacterStrongCampaignInfo> GetOpenCampaignList( int questType , int characterType )
        {
            if ( _Initialized == false )
            {
                DebugTool.LogError( "必要なデータの読み込みを行ってください" );
                return new List<CharacterStrongCampaignInfo>();
            }

            var list = GetCampaignList( questType , characterType );
            var openList = new List<CharacterStrongCampaignInfo>();

            foreach ( var campaignInfo in list )
            {
                var now = DateTime.Now;
                // The interval is half-open: an entry is open at exactly begin but closed at
                // exactly end.
                if ( campaignInfo.begin <= now && now < campaignInfo.end )
                {
                    openList.Add( campaignInfo );
                }
            }

            return openList;
        }

        public Dictionary<int, int> GetOpenCampaignValues( int questType , int characterType )
        {
            // A value of -1 means no open entry affects that stat.
            var values = new Dictionary<int, int>
            {
                {INDEX_HP , -1} ,{INDEX_ATK , -1} , {INDEX_DEF , -1}
            };
            var list = GetOpenCampaignList( questType , characterType );

            foreach ( var info in list )
            {
                if ( IsTargetCampain( info.type , CampaignType.HP ) )
                {
                    // The first rate replaces the -1 and later rates add to it; HP rates 10 then
                    // 20 give 30. A stored value of 0 or less is replaced rather than added to, so
                    // rates 0 then 15 give 15.
                    if ( values[INDEX_HP] > 0 ) values[INDEX_HP] += info.rate;
                    else values[INDEX_HP] = info.rate;
                }
                if ( IsTargetCampain( info.type , CampaignType.ATK ) )
                {
                    if ( values[INDEX_ATK] > 0 ) values[INDEX_ATK] += info.rate;
                    else values[INDEX_ATK] = info.rate;
                }
                if ( IsTargetCampain( info.type , CampaignType.DEF ) )
                {
                    if ( values[INDEX_DEF] > 0 ) values[INDEX_DEF] += info.rate;
                    else values[INDEX_DEF] = info.rate;
                }
            }

            return values;

        }

        private bool IsTargetCampain( int campaignType , CampaignType checkType )
        {
            // Returns whether the flag bit is set; type 5 (HP|DEF) checked against ATK gives 5 & 2
            // = 0, so false.
            return ( campaignType & (int)checkType ) != 0;
        }

        /// <summary>
        /// キャンペーンの一覧を取得
        /// </summary>
        /// <param name="questType"></param>
        /// <param name="characterType"></param>
        /// <returns></returns>
        public List<CharacterStrongCampaignInfo> GetCampaignList( int questType , int characterType )
        {
            if ( _Initialized == false )
            {
                DebugTool.LogError( "必要なデータの読み込みを行ってください" );
                return new List<CharacterStrongCampaignInfo>();
            }

            List<CharacterStrongCampaignInfo> list;
            // Returns the cached list instance itself for an existing pair, so changes a caller
            // makes to it alter the cache. Missing keys yield a fresh empty list.
            if ( _HashCharaCamp.ContainsKey(questType) )
            {
                var dict = _HashCharaCamp[questType];
                if ( dict.ContainsKey( characterType ) ) list = dict[characterType];
                else list = new List<CharacterStrongCampaignInfo>();
            }
            else
            {
                list = new List<CharacterStrongCampaignInfo>();
            }

            return list;
        }

        /// <summary>
        /// クエストで開催されているキャンペーン一覧を取得
        /// </summary>
        /// <param name="questType"></param>
        /// <returns></returns>
        public List<CharacterStrongCampaignInfo> GetOpenAllCampaigns( int questType )
        {
            if ( _Initialized == false )
            {
                DebugTool.LogError( "必要なデータの読み込みを行ってください" );
                return new List<CharacterStrongCampaignInfo>();
            }
            
            // The current time is read once for the whole scan, so every entry is tested against
            // the same moment.
            var now = DateTime.Now;
            var list = new List<CharacterStrongCampaignInfo>();
            if (_HashCharaCamp.ContainsKey(questType) )
            {
                var dict = _HashCharaCamp[questType];
                // Collects open entries for every character under the quest; the order follows
                // dictionary enumeration.
                foreach ( var info in dict)
                {
                    foreach ( var campaignInfo in info.Value )
                    {
                        if ( campaignInfo.begin <= now && now < campaignInfo.end ) list.Add( campaignInfo );
                    }
                }
            }

            return list;
        }
    }
}
