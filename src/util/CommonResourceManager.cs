//----------------------------------------------------------------------
// 共通リソースをリソース管理クラスで登録/開放するためのクラス
//----------------------------------------------------------------------

using wl3d;
using miveVan;

using System;
using System.Collections.Generic;
using UnityEngine;

namespace util
{
  /// <summary>
  /// Keeps a single shared table of common-pool containers keyed by download ID string, so each ID
  /// is registered at most once. Every container is registered with PoolType.ALWAYS under REF_NAME,
  /// and every release here decrements that same reference name before calling fastRelease.
  /// </summary>
  public class CommonResourceManager
    {
        // ログレベル
        private const int LOG_INFO = 2;

        // 共通リソースコンテナのリスト
        private Dictionary<string,ResPoolUnity.ResourceContainer> m_commonResources = new Dictionary<string, ResPoolUnity.ResourceContainer>();
 
        // baseName()に指定するリソース名
        private string REF_NAME = "CommonResourceManager";

        //--------------------------------
        // インスタンス取得
        //--------------------------------
        private static CommonResourceManager ms_instance = new CommonResourceManager();
        /// <summary>
        /// Returns the instance created eagerly in the static field initializer, so every caller
        /// shares one table.
        /// </summary>
        public static CommonResourceManager getInstance()
        {
            return ms_instance;
        }

        //--------------------------------
        // 共通リソースが登録済みかどうか
        //--------------------------------
        public bool isLoadedCommonResources(
        ResourceIdDataSet[] common_resources,
        string from)
        {
            // Stops at the first ID not in the table and returns false. An empty array returns
            // true. The log line is written only for IDs already found, before the next ID is
            // checked.
            foreach(ResourceIdDataSet idDataSet in common_resources)
            {
                if(m_commonResources.ContainsKey(idDataSet.getId().ToString()) == false)
                {
                    return false;
                }
                Utilwl3d.log(LOG_INFO, from + ": isLoadedCommonResources: " + idDataSet.getId());
            }
            return true;
        }
        //--------------------------------
        // 共通リソースを登録
        //--------------------------------
        public void registerCommonResource(IDownloadResource dlRes)
        {
            ResPoolUnity pool = ResPoolUnity.getCommonPool();

            // The key is downloadID.ToString(), and removeCommonResources must build the same
            // string for its lookups to match.
            string id = dlRes.downloadID.ToString();
            // 登録済みならスルー
            if (m_commonResources.ContainsKey(id)) return;

            // コンテナ作成
            ResPoolUnity.ResourceContainer container = pool.registResourceContainer(id, dlRes, ResPoolUnity.PoolType.ALWAYS, REF_NAME);
            // 共通プールに新規で入っていなければ何もしない
            if (container == null) return;

            // リストに登録
            m_commonResources.Add(id, container);
        }

        //--------------------------------
        // ダウンロードリソースの削除
        //--------------------------------
        public int removeCommonResources(
        ResourceIdDataSet[] idList,
        string from)
        {
            int ret = 0;
            // A null list releases nothing and returns 0. Download info is still released for
            // every listed ID, registered or not.
            if(idList == null) return ret;

            ResPoolUnity pool = ResPoolUnity.getCommonPool();
            DownloadResourceInfoManager infoManager = DownloadResourceInfoManager.getInstance();

            for ( int i = 0; i < idList.Length; i++ )
            {
                string id = idList[i].getId().ToString();
                
                // 登録済みならばリリース
                if (m_commonResources.ContainsKey( id ))
                {
                    // コンテナ
                    ResPoolUnity.ResourceContainer container = m_commonResources[id];
                    // リリース
                    container.decRefCounter(REF_NAME);
                    // 半ば強制にプールから出す
                    pool.fastRelease( id );
                    // リストから削除

                    m_commonResources.Remove(id);

                    // Counts only IDs that were in the table. For example, three IDs with two
                    // registered return 2, while fastReleaseDownloadResourceInfo still runs three
                    // times.
                    ret++;
                }

                // ダウンロード情報も削除する
                infoManager.fastReleaseDownloadResourceInfo(new wrap.String(id));
            }
            return ret;
        }

        //--------------------------------
        // 共通リソースのリリース
        //--------------------------------
        public void releaseCommonResources(
        string from)
        {
            // Each stored container loses its REF_NAME reference and is then fast-released from
            // the common pool by its container name.
            ResPoolUnity pool = ResPoolUnity.getCommonPool();

            // 共通リソースをプールから削除
            foreach (ResPoolUnity.ResourceContainer container in m_commonResources.Values)
            {
                // リリース
                container.decRefCounter(REF_NAME);
                // 半ば強制にプールから出す
                pool.fastRelease(container.name);

            }

            // The table is cleared after the loop, not entry by entry inside it, because changing
            // a Dictionary while enumerating its Values throws InvalidOperationException.
            m_commonResources.Clear();

            // The from argument is used only in this log line.
            Utilwl3d.log(LOG_INFO, from + ": releaseCommonResources");

        }



    }
}
