/*
 * Maintains three index files (FL000001 for models, FL000002 for textures, FL000003 for sounds)
 * and the list of common resource IDs that start with "CM". startLoad compares incoming IDs and
 * hashes with the stored ones and asks ResourceManager to download whatever differs, passing this
 * object as observer. resourcesReady then caches the bytes, records a hash of the data actually
 * received and parses each file into a per-type Hashtable that the get methods read. The CM list
 * is saved to RecordStore as JSON on every startLoad with a list and is checked again in
 * checkResourceList. State moves from NONE to LOADING, then to COMPLETE or ERROR, and clear
 * returns it to NONE.
 */
using wl3d;
using util;
using wrap;

using System;
using System.Collections;
using System.Collections.Generic;

using elriRix;
using misaRex;
using miveVan;

using String = wrap.String;
using Hashtable = wrap.Hashtable;

namespace util
{
    //--------------------------------
    // 新 モデル情報管理クラス
    //--------------------------------
    public class DownloadModelInfoManager2 : PROTOCOL_ID, IResourceManagerObserver
    {
        /// <summary>
        /// Tags every download this class requests, and resourcesReady ignores callbacks carrying
        /// any other ID.
        /// </summary>
        private const int    DLREQID_MODEL_INFO = 0x00100001;

        // ハッシュ値のバイト長
        private const int    HASH_LENGTH = 16;

        // ログレベル
        private const int    LOG_INFO = 2;
        private const int    LOG_WARNING = 3;
        private const int    LOG_ERROR = 4;

        /// <summary>
        /// The values 1 to 3 are used directly as indexes into m_dataList, so slot 0 is never used
        /// and MAX (4) sets the array length.
        /// </summary>
        private enum DATA_TYPE
        {
            MODEL = 1,
            TEXTURE,
            SOUND,
            MAX
        };

        /// <summary>
        /// m_hash holds the hash the resource list expects and m_realHash the hash computed from
        /// the downloaded bytes. A null hash is replaced by a fresh HASH_LENGTH array, so the
        /// index-by-index comparisons in startLoad and checkResourceList never read a null array.
        /// </summary>
        private class ListResourceData
        {
            public DATA_TYPE    m_type;
            public String       m_resourceId;
            public byte[]        m_hash;
            public byte[]        m_realHash;
            public int          m_size;

            public ListResourceData(DATA_TYPE type, String resourceId, byte[] hash, int size)
            {
                m_type = type;
                m_resourceId = resourceId;
                if (hash == null)
                {
                    m_hash = new byte[HASH_LENGTH];
                }
                else
                {
                    m_hash = hash;
                }
                m_realHash = new byte[HASH_LENGTH];
                m_size = size;
            }
            public void updateHash(byte[] hash)
            {
                if (hash == null)
                {
                    m_hash = new byte[HASH_LENGTH];
                }
                else
                {
                    m_hash = hash;
                }
            }
            public void updateRealHash(byte[] hash)
            {
                if (hash == null)
                {
                    m_realHash = new byte[HASH_LENGTH];
                }
                else
                {
                    m_realHash = hash;
                }
            }
            public void updateSize(int size)
            {
                m_size = size;
            }
        }
        /// <summary>
        /// Only startLoad sets LOADING, only resourcesReady sets COMPLETE or ERROR, and clear
        /// resets the state to NONE.
        /// </summary>
        private enum STATE
        {
            NONE = 0,
            COMPLETE,
            LOADING,
            ERROR,
        }
        private InstanceManager m_im;
        private ResourceManager m_rm;
        /// <summary>
        /// Indexed by (int)DATA_TYPE. The model table is keyed by Integer type, and the texture and
        /// sound tables are keyed by name.
        /// </summary>
        private Hashtable[] m_dataList;

        private STATE m_state;

        /// <summary>
        /// Entries are matched by resource ID, never by position. m_type chooses which m_dataList
        /// slot receives the parsed file.
        /// </summary>
        private ListResourceData[] m_listResourceData = {
            new ListResourceData(
                                    DATA_TYPE.MODEL,
                                    new String("FL000001"),
                                    null,
                                    0
                                ),
            new ListResourceData(
                                    DATA_TYPE.TEXTURE,
                                    new String("FL000002"),
                                    null,
                                    0
                                ),
            new ListResourceData(
                                    DATA_TYPE.SOUND,
                                    new String("FL000003"),
                                    null,
                                    0
                                )
        };

        // 共通リソースID
        private List<ResourceIdDataSet> m_commonResIdDataSetList = new List<ResourceIdDataSet>();

        /// <summary>
        /// Creates a Hashtable for each of the MAX slots, so every m_dataList[(int)type] access
        /// finds a table.
        /// </summary>
        public DownloadModelInfoManager2()
        {
            m_dataList = new Hashtable[(int)DATA_TYPE.MAX];
            for ( int i = 0; i < m_dataList.Length; i++ )
            {
                m_dataList[i] = new Hashtable();
            }

            m_state = STATE.NONE;
        }

        /// <summary>
        /// Empties the parsed tables but keeps the hashes in m_listResourceData. Because the tables
        /// are then empty, the next startLoad with a list requests all three files again even when
        /// the hashes match.
        /// </summary>
        public void clear()
        {
            for ( int i = 0; i < m_dataList.Length; i++ )
            {
                m_dataList[i].clear();
            }

            m_state = STATE.NONE;
        }

        //--------------------------------
        // parameter:
        //   requestBlockSize   : ダウンロードブロックサイズ
        //   resourceIdDataSetList  : リソースIDデータセットリスト
        // return:
        //   true:モデル情報が最新かダウンロードリクエストを行った
        //   false:HDにモデル情報がある
        //--------------------------------
        static string SCRAMBLE_KEY_COMMON_RES_ID_LIST = "comresid";
        static string SAVE_ID_COMMON_RES_ID_LIST_V100 = "common_res_id_list_v100";
        /// <summary>
        /// The save key is an alias of the v100 name. Loading and deleting use this same alias, so
        /// all three operations share one stored record.
        /// </summary>
        static string SAVE_ID_COMMON_RES_ID_LIST = SAVE_ID_COMMON_RES_ID_LIST_V100;
        /// <summary>
        /// Has two modes. With no list, it requests all three index files unless ResourceManager
        /// reports that some still need downloading. With a list, it requests only the index files
        /// whose hash changed or whose table is empty, and it rebuilds and saves the CM list. This
        /// call sets m_rm, which cencelLoad needs.
        /// </summary>
        public bool startLoad(int requestBlockSize, ResourceIdDataSet[] resourceIdDataSetList)
        {

            m_im   = InstanceManager.getInstance();
            m_rm   = (ResourceManager)m_im.getInstance(INSTANCEID.RESOURCE_MANAGER);

            ResourceIdDataSet[] idList = null;

            if(resourceIdDataSetList == null)
            {
                // The length of 3 matches the three entries in m_listResourceData, and adding a
                // fourth entry would overrun this array. The size is passed as 0.
                idList = new ResourceIdDataSet[3];
                for ( int i = 0; i < m_listResourceData.Length; i++ )
                {
                    idList[i] = new ResourceIdDataSet(m_listResourceData[i].m_resourceId, m_listResourceData[i].m_hash, 0);
                }
                // 取得済みの数チェック
                int cacheNum = m_rm.countNeedDownloadResource(idList);

                // When countNeedDownloadResource returns more than zero, the method returns false
                // without making a request or changing state. Only a count of zero leads to the
                // download below.
                if(cacheNum > 0)
                {
                    Utilwl3d.log(LOG_INFO, "DonwloadInfoManager2.startLoad: cacheNum=" + cacheNum + " listNum=" + idList.Length);
                    return false;
                }

                m_state = STATE.LOADING;
                // データ取得
                int requestConnect = 1;
                // This path passes requestConnect as 1, while the list path passes 0. Either way,
                // the result arrives in resourcesReady under DLREQID_MODEL_INFO.
                m_rm.autoDLGetBytesFromResourceIds(idList, DLREQID_MODEL_INFO, null, requestConnect, false, this);
            }
            else
            {
                // ResourceIdDataSetからFL000001,FL000002,FL000003を引いて比較するのは効率が悪いので、先にFL000001,FL000002,FL000003を検出する
                m_commonResIdDataSetList.Clear(); 
                // Collects the index files that must be downloaded again in this call.
                Vector list = new Vector();
                for ( int i = 0; i < resourceIdDataSetList.Length; i++ )
                {
                    ResourceIdDataSet idData = resourceIdDataSetList[i];
                    // Null entries are skipped, so they neither trigger a download nor count as CM
                    // IDs.
                    if (idData == null) continue;

                    for ( int j = 0; j < m_listResourceData.Length; j++ )
                    {
                        if(m_listResourceData[j].m_resourceId.equals(idData.getId()) == true)
                        {
                            // リソースIDが等しいので、ハッシュ値を比較する
                            // ローカルのモデル情報の作成がまだならダウンロードする
                            bool isEqualHash = true;
                            // Both the expected hash and the hash of the last download must equal
                            // the incoming hash, and the first differing byte forces a reload. For
                            // example, a previous download whose computed hash differed from the
                            // list keeps the file stale even when m_hash now matches. The incoming
                            // hash must be at least HASH_LENGTH bytes long.
                            for ( int k = 0; k < HASH_LENGTH; k++ )
                            {
                                if(m_listResourceData[j].m_hash[k] != idData.getHash()[k])
                                {
                                    isEqualHash = false;
                                    break;
                                }
                                if(m_listResourceData[j].m_realHash[k] != idData.getHash()[k])
                                {
                                    isEqualHash = false;
                                    break;
                                }
                            }
                            // ハッシュ値が一致していない、またはローカルにモデル情報が無い場合
                            if (!isEqualHash || m_dataList[(int)m_listResourceData[j].m_type].size() == 0)
                            {
                                // 内部のハッシュ値をリソースIDのハッシュ値に更新する
                                m_listResourceData[j].updateHash(idData.getHash());
                                // The stored hash and size are updated before the request is
                                // built, so a later call with the same hash and a filled table
                                // skips this file.
                                m_listResourceData[j].updateSize(idData.getSize());
                                
                                // Each request entry is a new dataset made from the just-updated
                                // fields, carrying the incoming hash and size.
                                list.addElement(
                                    new ResourceIdDataSet(   m_listResourceData[j].m_resourceId,
                                                            m_listResourceData[j].m_hash,
                                                            m_listResourceData[j].m_size
                                                        )
                                );
                                Utilwl3d.log(LOG_INFO, "startLoad: need load resourceId=" + idData.getId());
                            }
                            // リソースIDは合致しているのでforループ脱出
                            break;
                        }
                    }
                    // 共通リソースリストアップ
                    if (idData.getId().ToString().StartsWith("CM"))
                    {
                        // The CM list is cleared at the start of this branch and rebuilt from the
                        // full input on each call. The test runs on every non-null entry, whether
                        // or not it matched an index file.
                        m_commonResIdDataSetList.Add(idData);
                    }
                }
                // 共通リソースID保存
                saveStorageCommonResourceIdList();

                //--------------------------------
                // 新規に取得するデータがあるか
                if (list.size() > 0)
                {
                    // FL000001,FL000002,FL000003以外の共通リソースチェック
                    CommonResourceManager crm = CommonResourceManager.getInstance();

                    // Copies the Vector into an array for the removal and download calls, then
                    // empties the Vector.
                    idList = new ResourceIdDataSet[list.size()];
                    for ( int i = 0; i < list.size(); i++ )
                    {
                        idList[i] = (ResourceIdDataSet)list.elementAt( i );
                    }
                    list.removeAllElements();

                    // 共通リソース削除
                    crm.removeCommonResources(idList, "DownloadModelInfoManager2.startLoad");
                    
                    // Before this point, any common container registered under these IDs, along
                    // with their download info, is dropped from CommonResourceManager. State
                    // becomes LOADING only when something is requested; otherwise it stays as it
                    // was.
                    m_state = STATE.LOADING;
                    // データ取得
                    int requestConnect = 0;
                    m_rm.autoDLGetBytesFromResourceIds(idList, DLREQID_MODEL_INFO, null, requestConnect, false, this);
                }
            }
            // Returns true both when a request was made and when nothing needed downloading.
            return true;
        }

        //--------------------------------
        // ハッシュ値の比較
        //--------------------------------
        public bool checkResourceList(ResourceIdDataSet[] resourceIdDataSetList)
        {
            // Reports "no mismatch" (true) while loading, after an error, or before any load. Real
            // comparison happens only in the COMPLETE state.
            if(m_state != STATE.COMPLETE) return true;

            if(resourceIdDataSetList == null) return true;

            for ( int i = 0; i < resourceIdDataSetList.Length; i++ )
            {
                ResourceIdDataSet idData = resourceIdDataSetList[i];
                if (idData == null) continue;

                for ( int j = 0; j < m_listResourceData.Length; j++ )
                {
                    if(m_listResourceData[j].m_resourceId.equals(idData.getId()) == true)
                    {
                        // リソースIDが等しいので、ハッシュ値を比較する
                        for ( int k = 0; k < HASH_LENGTH; k++ )
                        {
                            // Index files are compared with m_realHash, the hash of the bytes
                            // actually received, not with the hash the list announced.
                            if(m_listResourceData[j].m_realHash[k] != idData.getHash()[k])
                            {
                                Utilwl3d.log(LOG_WARNING, "checkResourceList(1): need load resourceId=" + idData.getId());
                                return false;
                            }
                        }

                        break;
                    }
                }


                ////////////////////////////////////////////////////
                // 共通リソースの比較
                if(m_commonResIdDataSetList != null)
                {
                    // CM IDs are compared with the hashes saved when startLoad last built the
                    // list. The first differing byte returns false, and an ID not in either list
                    // passes.
                    for ( int j = 0; j < m_commonResIdDataSetList.Count; j++ )
                    {
                        ResourceIdDataSet idDataSet = m_commonResIdDataSetList[j];
                        if(idDataSet.getId().equals(idData.getId()) == true)
                        {
                            // リソースIDが等しいので、ハッシュ値を比較する
                            for ( int k = 0; k < HASH_LENGTH; k++ )
                            {
                                if(idDataSet.getHash()[k] != idData.getHash()[k])
                                {
                                    Utilwl3d.log(LOG_WARNING, "checkResourceList(2): need load resourceId=" + idData.getId());
                                    return false;
                                }
                            }
                            break;
                        }
                    }
                }
            }

            return true;
        }
        //--------------------------------
        // ダウンロードの必要があるリソースか
        //--------------------------------
        public bool isDownloadInfoResource(ResourceIdDataSet[] resourceIdDataSetList)
        {
            // Returns true as soon as any non-null entry names one of the three index files or a
            // saved CM ID. A null or empty array, or one with no such entry, returns false.
            if(resourceIdDataSetList == null) return false;

            for ( int i = 0; i < resourceIdDataSetList.Length; i++ )
            {
                ResourceIdDataSet idData = resourceIdDataSetList[i];
                if (idData == null) continue;

                for ( int j = 0; j < m_listResourceData.Length; j++ )
                {
                    if(idData.getId().equals(m_listResourceData[j].m_resourceId) == true)
                    {
                        return true;
                    }
                }

                // 共通リソースもチェック
                if(m_commonResIdDataSetList != null)
                {
                    for ( int j = 0; j < m_commonResIdDataSetList.Count; j++ )
                    {
                        ResourceIdDataSet idDataSet = m_commonResIdDataSetList[j];
                        if(idData.getId().equals(idDataSet.getId()) == true)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Passes -1 to cancel this observer's requests. It depends on m_rm, which is set only by
        /// startLoad.
        /// </summary>
        public void cencelLoad()
        {
            m_rm.cancelDLFromObserver(this, -1);
        }

        //--------------------------------
        // IResourceManagerObserver
        //--------------------------------
        public void resourcesReady( int id, ResourceIdDataSet[] idList, IDownloadResource[] datas )
        {
            // Callbacks for other request IDs are ignored, and the state is left unchanged.
            if(id == DLREQID_MODEL_INFO)
            {
                // If either array is null, the state is set to ERROR and no file is parsed.
                if(idList == null || datas == null)
                {
                    m_state = STATE.ERROR;
                    return;
                }
                // datas is indexed with the same i as idList, so it must be at least as long as
                // idList.
                for ( int i = 0; i < idList.Length; i++ )
                {
                    ResourceIdDataSet idData = idList[i];
                    if( idData == null)
                    {
                        // A null entry marks ERROR, but the loop continues and still parses the
                        // other files. The final state then remains ERROR.
                        m_state = STATE.ERROR;
                    }
                    else if( datas[i] == null)
                    {
                        m_state = STATE.ERROR;
                    }
                    else
                    {
                        for ( int j = 0; j < m_listResourceData.Length; j++ )
                        {
                            if(m_listResourceData[j].m_resourceId.equals(idData.getId()) == true)
                            {
                                DATA_TYPE type = m_listResourceData[j].m_type;
                                byte[] bdata = datas[i].getbyte;

                                try
                                {
                                    // Only data that is not already a CacheResourceInfo is written
                                    // through CacheLib. A caching failure is logged, and parsing
                                    // still goes ahead.
                                    if( !(datas[i] is CacheResourceInfo) )
                                    {
                                        CacheLib.caching(bdata, idList[i].getId().ToString(), true);
                                    }
                                }
                                catch(Exception)
                                {
                                    Utilwl3d.log(LOG_ERROR, "download caching error " + idList[i].getId().ToString());
                                }

                                // 実際にダウンロードしたデータからハッシュ値を作る
                                m_listResourceData[j].updateRealHash(Util.makeHash(bdata));
                                // Reads the whole downloaded array from offset 0. The makeXxxList
                                // method chosen by type clears its table before refilling it.
                                BinaryAdapter ba = new BinaryAdapter( bdata, 0, bdata.Length );
                                switch(type)
                                {
                                    case DATA_TYPE.MODEL:
                                        makeModelList(m_dataList[(int)type], ba);
                                        break;
                                    case DATA_TYPE.TEXTURE:
                                        makeTextureList(m_dataList[(int)type], ba);
                                        break;
                                    case DATA_TYPE.SOUND:
                                        makeSoundList(m_dataList[(int)type], ba);
                                        break;
                                }
                            }
                        }
                    }
                }

                // COMPLETE is set only if no entry in this callback set ERROR.
                if (m_state != STATE.ERROR)
                {
                    m_state = STATE.COMPLETE;
                }
            }
        }

        /// <summary>
        /// Required by IResourceManagerObserver, and it does nothing here.
        /// </summary>
        public void requestDeleted( int id, ResourceIdDataSet[] idList )
        {

        }

        //--------------------------------
        // ローダー処理
        //--------------------------------
        public void proceed()
        {
        }

        //--------------------------------
        // 型の情報リストを作成
        //--------------------------------

        private void makeModelList(Hashtable dataList, BinaryAdapter ba)
        {
            // Record layout: Int32 count, then for each record an Int32 type, a readString8 name,
            // an Int8 hash length, that many hash bytes and an Int8 count. For example, a count of
            // 2 reads two such records. Entries are keyed by type, so a repeated type replaces the
            // earlier entry. Each record is also passed to
            // IXSAVIOPlayerCharacter.addItemModelHash, and the size is stored as 0.
            dataList.clear();

            int recordCount = ba.readInt32();
            for ( int i = 0; i < recordCount; i++ )
            {
                int type        = ba.readInt32();
                String name     = ba.readString8();
                // ハッシュ値
                int hashLength  = ba.readInt8();
                byte[] hash     = new byte[hashLength];
                ba.readData(hash, hashLength);
                int naviokNum   = ba.readInt8();

                DownloadDataInfo data = new DownloadDataInfo(type, name, hash, 0);
                dataList.put(new Integer(type), data);


                IXSAVIOPlayerCharacter.addItemModelHash(type, name, naviokNum);
            }
        }
        /// <summary>
        /// True only between a startLoad that made a request and the resourcesReady callback for
        /// that request.
        /// </summary>
        public bool isDownloadingInfo()
        {
            if(m_state == STATE.LOADING)
            {
                return true;
            }
            return false;
        }

        public bool isDownloadInfoError()
        {
            if(m_state == STATE.ERROR)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The key is wrapped in Integer to match the key type used by makeModelList.
        /// </summary>
        public DownloadDataInfo getDownloadModelInfo(int modelId)
        {
            return (DownloadDataInfo)m_dataList[(int)DATA_TYPE.MODEL].get(new Integer(modelId));
        }
        /// <summary>
        /// Uses the same layout as the model file without the final Int8, and entries are keyed by
        /// name, so a repeated name replaces the earlier entry.
        /// </summary>
        private void makeTextureList(Hashtable dataList, BinaryAdapter ba)
        {
            dataList.clear();

            int recordCount = ba.readInt32();
            for ( int i = 0; i < recordCount; i++ )
            {
                int type        = ba.readInt32();
                String name     = ba.readString8();
                // ハッシュ値
                int hashLength  = ba.readInt8();
                byte[] hash     = new byte[hashLength];
                ba.readData(hash, hashLength);

                DownloadDataInfo data = new DownloadDataInfo(type, name, hash, 0);
                dataList.put(name, data);
            }
        }
        /// <summary>
        /// A null name returns null before the table is consulted.
        /// </summary>
        public DownloadDataInfo getDownloadTextureInfo(String textureName)
        {
            if(textureName == null) return null;

            return (DownloadDataInfo)m_dataList[(int)DATA_TYPE.TEXTURE].get(textureName);
        }
        /// <summary>
        /// Parsed in the same way as the texture file, with entries keyed by name.
        /// </summary>
        private void makeSoundList(Hashtable dataList, BinaryAdapter ba)
        {
            dataList.clear();

            int recordCount = ba.readInt32();
            for ( int i = 0; i < recordCount; i++ )
            {
                int type        = ba.readInt32();
                String name     = ba.readString8();
                // ハッシュ値
                int hashLength  = ba.readInt8();
                byte[] hash     = new byte[hashLength];
                ba.readData(hash, hashLength);

                DownloadDataInfo data = new DownloadDataInfo(type, name, hash, 0);
                dataList.put(name, data);
            }
        }
        public DownloadDataInfo getDownloadSoundInfo(String soundName)
        {
            if(soundName == null) return null;

            return (DownloadDataInfo)m_dataList[(int)DATA_TYPE.SOUND].get(soundName);
        }

        //--------------------------------
        // サウンドで使用されるリソースデータセットのリストを作成
        //--------------------------------
        public ResourceIdDataSet[]    getSoundResouceIdDataSet()
        {
            // Builds datasets from the parsed sound table for each ID in
            // SoundManager.CommonSounds. IDs that are not found are logged and skipped, so the
            // result can be shorter than CommonSounds and is empty until the sound file has been
            // parsed.
            List<ResourceIdDataSet> list = new List<ResourceIdDataSet>();
            foreach (string commonSoundResourceId in SoundManager.CommonSounds)
            {
                DownloadDataInfo download = getDownloadSoundInfo(
                    new String(commonSoundResourceId));
                if (download != null)
                {
                    ResourceIdDataSet idData = new ResourceIdDataSet(
                        download.getDataName(), download.getHash(), download.getSize());
                    list.Add( idData );
                }
                else
                {
                    Utilwl3d.log(LOG_ERROR, commonSoundResourceId + "は登録されていないID。");
                }
            }

            return list.ToArray();
        }
        /// <summary>
        /// Returns an array copy, so callers cannot change the stored list through it.
        /// </summary>
        public ResourceIdDataSet[] getCommonResouceIdDataSet()
        {
            return m_commonResIdDataSetList.ToArray();
        }
        #region 共通リソースIDリスト保存
        /// <summary>
        /// A JSON-serializable copy of ResourceIdDataSet that uses a plain string ID.
        /// </summary>
        [System.Serializable]
        public class SResourceIdDataSet
        {
            public string m_id;
            public byte[] m_hash;
            public int    m_size;

            public SResourceIdDataSet()
            {
                // データはJSONデータを展開して作成する前提のため、コンストラクタは空にする
            }
            
            public SResourceIdDataSet( ResourceIdDataSet rds )
            {
                // A null ID stays null. The hash bytes are copied one by one into a new array, and
                // a null hash leaves m_hash null.
                m_id = (rds.getId()!=null) ? rds.getId().ToString() : null;
                if (rds.getHash() != null)
                {
                    m_hash = new byte[rds.getHash().Length];
                    for ( int i = 0; i < rds.getHash().Length; i++ )
                    {
                        m_hash[i] = rds.getHash()[i];
                    }
                }
                m_size = rds.getSize();
            }

            /// <summary>
            /// Rebuilds the dataset and passes m_hash through without copying it.
            /// </summary>
            public ResourceIdDataSet toResourceIdDataSet()
            {
                ResourceIdDataSet rds = new ResourceIdDataSet(
                    (m_id != null)? new String( m_id ) : null,
                    m_hash,
                    m_size
                );
                return rds;
            }
        }
        /// <summary>
        /// Wraps the CM list for LitJson, which serializes the public m_rdsList field.
        /// </summary>
        [System.Serializable]
        public class SCommonResIdList
        {
            public SResourceIdDataSet[] m_rdsList;

            public SCommonResIdList()
            {
                // デシリアライズ用なので中は空にする
            }

            public SCommonResIdList( List<ResourceIdDataSet> rdsList )
            {
                // An empty list leaves m_rdsList null, and get then yields an empty list.
                if (rdsList.Count > 0)
                {
                    m_rdsList = new SResourceIdDataSet[rdsList.Count];
                    int i=0;
                    foreach (ResourceIdDataSet rds in rdsList)
                    {
                        m_rdsList[i] = new SResourceIdDataSet( rds );
                        i++;
                    }
                }
            }

            /// <summary>
            /// このクラスが保持しているリソースデータセットをrdsListに格納する
            /// </summary>
            /// <param name="rdsList"></param>
            /// <returns></returns>
            public bool get(List<ResourceIdDataSet>rdsList)
            {
                // Clears the target first, so its contents are replaced rather than appended to.
                // It always returns true.
                rdsList.Clear();
                if (m_rdsList != null)
                {
                    for ( int i = 0; i< m_rdsList.Length; i++ )
                    {
                        rdsList.Add( m_rdsList[i].toResourceIdDataSet() );
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Runs on every startLoad that receives a list. An empty CM list deletes the stored
        /// record, and any other list is saved as JSON under the scramble key. Exceptions are only
        /// logged.
        /// </summary>
        private void saveStorageCommonResourceIdList()
        {
            // An empty list deletes the stored one.
            if (m_commonResIdDataSetList.Count == 0) deleteStorageCommonResourceIdList();
            else
            {
                try
                {
                    // リソースIDリストをSCommonResIdList構造体に変換
                    SCommonResIdList cr = new SCommonResIdList(
                        m_commonResIdDataSetList
                    );
                    // JSON形式の文字列に変換
                    string saveJson = LitJson.JsonMapper.ToJson( cr );
                    Utilwl3d.log(LOG_INFO, "saveStorageCommonResourceIdList: json=" + saveJson);
                    // RecordStoreに保存
                    RecordStore.saveCommonResIdList(
                        SAVE_ID_COMMON_RES_ID_LIST,
                        saveJson,
                        SCRAMBLE_KEY_COMMON_RES_ID_LIST
                    );
                }
                catch(Exception e)
                {
                    Utilwl3d.log(LOG_ERROR, "saveStorageCommonResourceIdList: e=" + e.ToString());
                }
            }
        }
        /// <summary>
        /// A missing or empty record leaves the list untouched, and a null decode clears it. A
        /// successful load replaces its contents in place, keeping the same List instance.
        /// Exceptions are only logged and leave the list as it was.
        /// </summary>
        public void loadStorageCommonResourceIdList()
        {
            // RecordStoreから文字列を取得
            try
            {
                string loadJson = RecordStore.loadCommonResIdList(
                    SAVE_ID_COMMON_RES_ID_LIST
                );
                if (loadJson == null || loadJson.Length == 0)
                {
                    return;
                }
                Utilwl3d.log(LOG_INFO, "loadStorageCommonResourceIdList: loadJson=" + loadJson);

                // JSON文字列からSCommonResIdListを構築
                SCommonResIdList cr = LitJson.JsonMapper.ToObject<SCommonResIdList>( loadJson );
                if (cr == null)
                {
                    // JSONデコードに失敗したと判断し、共通リソースIDリストはクリアして終了
                    m_commonResIdDataSetList.Clear();
                    return;
                }
                // SCommonResIdListをResourceIdDataSetのリストへ変換
                // 共通リソースIDリストの初期化は上位で行う。
                cr.get(m_commonResIdDataSetList);
            }
            catch(Exception e)
            {
                // m_commonResIdDataSetListはコールバック内でしか生成されないので、
                // Listのポインタ自体を初期化してしまうとオリジナルとポインタが変わってしまうので、
                // ここでは下手に消さない。
                Utilwl3d.log(LOG_ERROR, "loadStorageCommonResourceIdList: e=" + e.ToString());
            }
        }
        /// <summary>
        /// 保存された共通リソースIDをクリアしようとする試みです。
        /// 成功しても、現在使っている共通リソースは削除されません。
        /// </summary>
        /// <returns>成功したらtrue</returns>
        public static bool deleteStorageCommonResourceIdList()
        {
            // Returns true without checking the result of the delete.
            RecordStore.deleteCommonResIdList(SAVE_ID_COMMON_RES_ID_LIST);
            return true;
        }
        #endregion
    }
}
