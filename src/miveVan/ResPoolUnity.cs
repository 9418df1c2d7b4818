/*
 * Pools Unity assets by name with reference counting: each container is loaded from Resources or
 * from a downloaded bundle, texture or byte payload, and every asset it holds is also indexed by
 * its path-stripped name so callers can fetch objects directly. Each get or register call adds a
 * named reference and each release removes one. When a NORMAL container's count reaches zero it is
 * queued in the delete map, and proceed frees it once its idle time exceeds 5. Any new reference
 * before then takes it off the queue. fastRelease, fastAllRelease and cleanup free containers at
 * once instead of waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using miveVan;
using wl3d;
using wrap;

namespace miveVan
{
  /// <summary>
  /// A shared instance comes from getCommonPool, but the public constructor allows separate pools;
  /// each container keeps a back reference to the pool that created it so its reference changes can
  /// queue or unqueue it there.
  /// </summary>
  public class ResPoolUnity
  {
    // プールに登録されているResourceContainerの数を取得
    public int NumResourceContainers
    { get { return m_resources.Count; } }

    /// <summary>
    /// Counts asset names, not containers; one container can contribute several names, and a name
    /// already claimed by an earlier container is not counted again.
    /// </summary>
    public int NumAllResourceNames
    { get {return m_allResourceNameMap.Count;} }

    public string getResourceNameFromIndex(int index)
    {
      if(index < 0 || index >= m_allResourceNameMap.Count) {
        return string.Empty;
      }
      // The keys are copied into a fresh array on every call, so looping over all indices costs
      // time proportional to the square of the count; the order is whatever the dictionary
      // enumerates, so an index is only meaningful while the map is unchanged.
      string[] keys = new string[m_allResourceNameMap.Count];
      m_allResourceNameMap.Keys.CopyTo(keys, 0);
      return keys[index];
    }

    public ResourceContainer getResourceContainerFromIndex(int index)
    {
      if(index < 0 || index >= m_resources.Count) {
        return null;
      }
      // Same copy-and-index approach as getResourceNameFromIndex, over the container map keyed by
      // full registration name.
      ResourceContainer[] values = new ResourceContainer[m_resources.Count];
      m_resources.Values.CopyTo(values, 0);
      return values[index];
    }

    // TextureResource クラス
    public class TextureResource
    {
      private UnityEngine.Texture m_texture;
      private string m_name = string.Empty;
      /// <summary>
      /// m_refCount and m_refNameMap move together: incRefCounter adds one holder name and one
      /// count.
      /// </summary>
      private int m_refCount;
      private List<string> m_refNameMap = new List<string>();

      public TextureResource(string name, UnityEngine.Texture texture)
      {
        m_name = name;
        m_texture = texture;
      }

      public void destroy()
      {
        // Destroying while holders are still listed is only logged; the texture is destroyed
        // anyway.
        if(m_refNameMap.Count > 0) {
          Utilwl3d.log(4,
                       "ResPoolUnity.TextureResource.destroy: refNameMap.Count != 0. count="
                       + m_refNameMap.Count
                       + " name=" + m_name);
        }
        if(m_texture != null) {
          // Unity defers the actual destruction of the object to the end of the current frame.
          UnityEngine.Object.Destroy(m_texture); m_texture = null;
        }
      }

      public string name { get {return m_name;} }
      public UnityEngine.Texture texture { get {return m_texture;} }
      public int refCounter { get {return m_refCount;} }

      public void incRefCounter(string name)
      {
        m_refNameMap.Add(name);
        ++m_refCount;
      }

      public void decRefCounter(string name)
      {
        // Only the first matching holder name is removed, so a name added twice needs two calls.
        bool bFound = false;
        for(int i = 0; i < m_refNameMap.Count; ++i) {
          if(m_refNameMap[i].Equals(name)) {
            m_refNameMap.RemoveAt(i);
            bFound = true;
            break;
          }
        }
        if(!bFound) {
          Utilwl3d.log(4, "ResPoolUnity.TextureResource.decRefCounter: not found refName. name=" + name + " textureName=" + m_name);
        }
        // The count is decremented whenever it is positive, whether or not the name was found, and
        // it never goes below zero.
        if(m_refCount <= 0) {
          return;
        }
        --m_refCount;
      }
    }

    /// <summary>
    /// Only NORMAL containers enter the delete queue, because addDeleteLink and removeDeleteLink
    /// ignore the others, so GAME_MAIN and ALWAYS containers are freed only by fastRelease or
    /// fastAllRelease.
    /// </summary>
    public enum PoolType
    {
      NORMAL,         // 通常のプール（全チェックされる）
      GAME_MAIN,      // ゲーム内で寿命が切れた時だけ削除されるプール
      ALWAYS          // 基本的に管理しないプール
    }

    // ResourceContainer クラス
    public class ResourceContainer
    {
      /// <summary>
      /// Reference name this container holds on its download resource, added in setDownloadResource
      /// and removed in release.
      /// </summary>
      private readonly string REF_NAME = "ResPoolUnity.ResourceContainer";

      private ResPoolUnity m_resPool;
      private string m_name = string.Empty;
      private PoolType m_poolType;
      private IDownloadResource m_dlRes;
      private List<string> m_refNameMap = new List<string>();
      private int m_refCount;
      private bool m_localLoaded;
      private List<UnityEngine.Object> m_loadedAssets;
      private byte[] m_byteArray;
      private TextureResource m_texRes;
      /// <summary>
      /// Idle time accumulated by proceed while the container sits in the delete queue; reset to
      /// zero by incRefCounter and when the count drops back to zero.
      /// </summary>
      private float m_delElapsedTime;

      public ResourceContainer(ResPoolUnity resPool, string name, PoolType poolType)
      {
        m_resPool = resPool;
        m_name = name;
        m_poolType = poolType;
      }

      public string name { get {return m_name;} }
      public PoolType poolType { get {return m_poolType;} }

      public bool loadFromResources(string name)
      {
        // Releasing first lets a container be reloaded; previous assets and any download reference
        // are dropped before the new load.
        release();
        // リソースの自動登録は拡張子ありの名前で行われるので、それを削除する
        string ext = Path.GetExtension(name);
        string objName = name;
        if(!string.IsNullOrEmpty(ext)) {
          // Example: "chara/face.png" has extension ".png" and becomes "chara/face" for
          // Resources.Load.
          objName = objName.Substring(0, objName.Length - ext.Length);
        }
        UnityEngine.Object obj = Resources.Load(objName);
        if(obj != null) {
          m_loadedAssets = new List<UnityEngine.Object>();
          m_loadedAssets.Add(obj);
          m_localLoaded = true;
        }
        // On failure m_loadedAssets stays null and the caller discards the container.
        return obj != null;
      }

      public bool setDownloadResource(IDownloadResource dlRes)
      {
        release();
        if(dlRes == null) {
          return false;
        }
        m_dlRes = dlRes;
        // The reference is taken before the bundle checks so that the failure path's release can
        // drop it again.
        m_dlRes.incRefCounter(REF_NAME);
        if(m_dlRes.isAssetBundle) {
          // The second test uses UnityEngine.Object's bool conversion, which is false for a bundle
          // that has been destroyed even though the reference itself is not null.
          if(m_dlRes.assetBundle == null || !m_dlRes.assetBundle) {
            Utilwl3d.log(4, "ResPoolUnity.ResourceContainer.setDownloadResource: assetBundle is null! downladID=" + m_dlRes.downloadID);
            release();
            return false;
          }
          // A null result from LoadAll leaves m_loadedAssets null, yet the method still reports
          // success.
          UnityEngine.Object[] objs = m_dlRes.assetBundle.LoadAll();
          if(objs != null) {
            m_loadedAssets = new List<UnityEngine.Object>();
            foreach(UnityEngine.Object obj in objs) {
              // 余計な物を読み込まない
              if(obj is UnityEngine.Mesh || obj is UnityEngine.Transform || obj is UnityEngine.AnimationClip ||
                 obj is UnityEngine.Material || obj is UnityEngine.Shader) {
                continue;
              } else if(obj is UnityEngine.TextAsset &&
                        obj.name.Contains("_mtxt") == false) { // avt, indexbaseを除外
                continue;
              } else if((m_name.Equals("CM000002") || m_name.Equals("CM000004"))
                        && obj is UnityEngine.Texture) {
                // ７人の常時表示キャラ以外のテクスチャは登録しない
                continue;
              }
              m_loadedAssets.Add(obj);
            }
          }
        } else {
          // A non-bundle download becomes a TextureResource named after the container when it
          // carries a texture, otherwise only its bytes are kept; m_loadedAssets stays null in
          // both cases, so such containers add nothing to the pool's name map.
          UnityEngine.Texture tex = m_dlRes.texture;
          if(tex != null) {
            m_texRes = new TextureResource(m_name, tex);
          } else {
            m_byteArray = m_dlRes.getbyte;
          }
        }
        return true;
      }

      // リソース解放
      public void release()
      {
        // The release still proceeds when references remain; the count and holder names are not
        // reset here.
        if(refCounter != 0) {
          Utilwl3d.log(4, "ResPoolUnity.ResourceContainle.release: refCounter != 0! refCounter=" + refCounter + " name=" + m_name + " poolType=" + m_poolType);
        }
        if(m_loadedAssets != null) {
          m_loadedAssets.Clear(); m_loadedAssets = null;
          m_localLoaded = false;
        }
        m_byteArray = null;

        if(m_texRes != null) {
          m_texRes.destroy();
        }
        if(m_dlRes != null) {
          // Drops the reference taken in setDownloadResource under the same REF_NAME.
          m_dlRes.decRefCounter(REF_NAME); m_dlRes = null;
        }
      }

      private string getNameOnly(string name)
      {
        // With no slash LastIndexOf gives -1, so the whole string is kept; "ui/icon/star" yields
        // "star".
        string objName = name.Substring(name.LastIndexOf('/') + 1);
        return objName;
      }

      // 既にリソース配下に登録されているobjectを探す
      public UnityEngine.Object findObject(string objName, string from)
      {
        string str = getNameOnly(objName);
        // m_loadedAssets is null for containers holding only a texture or bytes; nothing is found
        // in them.
        if(m_loadedAssets != null) {
          // Compares the stripped name with each asset's name; the first match wins.
          foreach(UnityEngine.Object obj in m_loadedAssets) {
            if(obj.name.Equals(str)) {
              return obj;
            }
          }
        }
        Utilwl3d.log(4, "ResPoolUnity.ResourceContinater.findObject: not found name=" + str + " from=" + from);
        return null;
      }

      public TextureResource getTextureResource(string refName)
      {
        if(null == m_texRes) {
          return null;
        }
        // Each call adds a holder to the texture's own count, separate from the container's count;
        // the caller balances it with TextureResource.decRefCounter using the same name.
        m_texRes.incRefCounter(refName);
        return m_texRes;
      }

      public byte[] getByteArray()
      {
        return m_byteArray;
      }

      public List<UnityEngine.Object> getLoadedAssets()
      {
        return m_loadedAssets;
      }

      // プール利用時に実装されると便利なメソッド群
      public int refCounter { get {return m_refCount;} }

      public void incRefCounter(string name)
      {
        ++m_refCount;
        m_refNameMap.Add(name);

        // Any new reference cancels a pending deletion: the idle timer restarts and the container
        // leaves the pool's delete queue.
        m_delElapsedTime = 0;
        m_resPool.removeDeleteLink(this);
      }

      public void decRefCounter(string name)
      {
        bool bFound = false;
        for(int i = 0; i < m_refNameMap.Count; ++i) {
          if(m_refNameMap[i].Equals(name)) {
            m_refNameMap.RemoveAt(i);
            bFound = true;
            break;
          }
        }
        if(!bFound) {
          Utilwl3d.log(4, "ResPoolUnity.ResourceContainer.decRefCounter: not found refName. name=" + name + " containerName=" + m_name);
        }
        // As in TextureResource, a missing name still decrements a positive count, and the count
        // never goes below zero.
        if(m_refCount <= 0) {
          return;
        }
        --m_refCount;

        // Reaching zero queues the container; proceed frees it if it stays idle past the
        // threshold.
        if(m_refCount == 0) {
          m_delElapsedTime = 0;
          m_resPool.addDeleteLink(this);
        }
      }

      public float delElapsedTime { get{return m_delElapsedTime; } }
      public void addDelElapsedTime(float add) { m_delElapsedTime += add; }
    }

    // ===========================================================================
    private static ResPoolUnity ms_instance = new ResPoolUnity();
    public static ResPoolUnity getCommonPool()
    {
      return ms_instance;
    }

    /// <summary>
    /// Single-bit flags 1, 2, 4, 8, 16 and 32, so several can be combined with bitwise OR; PRI_ALL
    /// is the empty combination.
    /// </summary>
    public const int PRI_ALL = 0;
    public const int PRI_1 = 1<<0;
    public const int PRI_2 = 1<<1;
    public const int PRI_3 = 1<<2;
    public const int PRI_4 = 1<<3;
    public const int PRI_5 = 1<<4;
    public const int PRI_6 = 1<<5;
    // 扱っているリソース(キー:リソース名、値:ResourceContainerに入っています)
    private Dictionary<string, ResourceContainer> m_resources = new Dictionary<string, ResourceContainer>();
    // 削除対象となっているResourceContainer(キー:リソース名、値:ResourceContainerに入っています)
    private Dictionary<string, ResourceContainer> m_deleteResources = new Dictionary<string, ResourceContainer>();

    /// <summary>
    /// Scratch list shared by fastAllRelease and proceed to collect keys during iteration, since a
    /// Dictionary cannot be modified inside its own foreach; each user clears it before and after.
    /// </summary>
    private List<string> m_deleteContainerNameList = new List<string>();
    /// <summary>
    /// Maps a path-stripped asset name to the container that first registered it; later containers
    /// holding an asset of the same name do not replace the entry.
    /// </summary>
    private Dictionary<string, ResourceContainer> m_allResourceNameMap = new Dictionary<string, ResourceContainer>();

    // 今扱っているリソース名とResourceContainerを取得
    public ResourceContainer getResourceToResourceContainer(string name, string refName)
    {
      string objName = getNameOnly(name);

      // Looked up by asset name, not container name, so any container holding an object of that
      // name satisfies the request.
      if(m_allResourceNameMap.ContainsKey(objName)) {
        ResourceContainer resCont = m_allResourceNameMap[objName];
        resCont.incRefCounter(refName);
        return resCont;
      }

      // 存在していないので自動で登録する
      ResourceContainer resContNew = autoRegistResourceContainer(name, PoolType.NORMAL, refName);
      if(null == resContNew) {
        return null;
      }
      return resContNew;
    }

    // リソースコンテナの有無チェック
    public bool isExistsResourceContiner(string name)
    {
      // Checks container keys, the full names given at registration, unlike isExistsResource,
      // which checks path-stripped asset names.
      return m_resources.ContainsKey(name);
    }

    // リソースコンテナの取得（自動登録あり）
    public ResourceContainer getResourceContiner(string name, string refName)
    {
      ResourceContainer resContNew;
      if(!m_resources.ContainsKey(name)) {
        resContNew = autoRegistResourceContainer(name, PoolType.NORMAL, refName);
        if(null == resContNew) {
          Utilwl3d.log(4, "ResPoolUnity.getResourceContainer: not found name=" + name + " refName=" + refName);
        }
        return resContNew;
      }
      // Here the lookup is by container key, not by asset name as in
      // getResourceToResourceContainer.
      resContNew = m_resources[name];
      resContNew.incRefCounter(refName);
      return resContNew;
    }

    // 指定したdlResを新規に登録する
    public ResourceContainer registResourceContainer(string name, IDownloadResource dlRes, PoolType poolType, string refName)
    {
      // An existing container is returned with a new reference, and the given dlRes is ignored.
      if(m_resources.ContainsKey(name)) {
        ResourceContainer ret = m_resources[name];
        ret.incRefCounter(refName);
        return ret;
      }

      // リソースが見つからないので登録する
      ResourceContainer resContNew = new ResourceContainer(this, name, poolType);
      // A null dlRes or a missing bundle registers nothing and returns null, so a later call tries
      // again.
      if(!resContNew.setDownloadResource(dlRes)) {
        return null;
      }

      // リソース配下にあるAssetBundleを全てリソース名管理に登録
      if(resContNew.getLoadedAssets() != null) {
        foreach(UnityEngine.Object obj in resContNew.getLoadedAssets()) {
          string objName = getNameOnly(obj.name);
          if(m_allResourceNameMap.ContainsKey(objName)) {
            continue;
          }
          m_allResourceNameMap[objName] = resContNew;
        }
      }

      // The container is stored only after a successful load, so a failed registration leaves no
      // entry; the new container starts with a count of one.
      m_resources[name] = resContNew;
      resContNew.incRefCounter(refName);

      return resContNew;
    }

    /// <summary>
    /// 指定したリソースを今扱っているリソース名から探して、要求しつつオブジェクトを取得
    /// </summary>
    /// <param name="name">リソース名(自動でパスは除外する)</param>
    /// <param name="refName">参照名</param>
    /// <returns>関連するオブジェクト、対応するものが未ロードなら新規ロードして返します。
    /// 見つからない場合はnullを返します</returns>
    public UnityEngine.Object getResource(string name, string refName)
    {
      string objName = getNameOnly(name);
      if(m_allResourceNameMap.ContainsKey(objName)) {
        ResourceContainer resCont = m_allResourceNameMap[objName];
        resCont.incRefCounter(refName);
        // The reference is counted before the object lookup, so it stays counted even when
        // findObject returns null; each call pairs with a releaseResource using the same refName.
        return resCont.findObject(objName, refName);
      }

      // 存在していないので自動で登録する
      ResourceContainer resContNew = autoRegistResourceContainer(name, PoolType.NORMAL, refName);
      if(null == resContNew) {
        return null;
      }
      return resContNew.findObject(objName, refName);
    }

    // 自動でリソースを登録する
    private ResourceContainer autoRegistResourceContainer(string name, PoolType poolType, string refName)
    {
      if(m_resources.ContainsKey(name)) {
        ResourceContainer ret = m_resources[name];
        ret.incRefCounter(refName);
        return ret;
      }

      // リソースが見つからないので登録する
      ResourceContainer resContNew = registResourceContainer(name, poolType, refName);
      if(null != resContNew) {
        return resContNew;
      }
      return null;
    }

    /// <summary>
    /// リソースコンテナの新規登録（リソースはリソースプールから）
    /// </summary>
    public ResourceContainer registResourceContainer(string name, PoolType poolType, string refName)
    {
      if(m_resources.ContainsKey(name)) {
        ResourceContainer ret = m_resources[name];
        ret.incRefCounter(refName);
        return ret;
      }

      // リソースが見つからないので登録する
      ResourceContainer resContNew = new ResourceContainer(this, name, poolType);
      if(!resContNew.loadFromResources(name)) {
        return null;
      }

      // リソース配下にあるAssetBundleを全てリソース名管理に登録
      if(resContNew.getLoadedAssets() != null) {
        foreach(UnityEngine.Object obj in resContNew.getLoadedAssets()) {
          string objName = getNameOnly(obj.name);
          if(m_allResourceNameMap.ContainsKey(objName)) {
            continue;
          }
          // Same name registration as the download overload: first container to claim a name keeps
          // it.
          m_allResourceNameMap[objName] = resContNew;
        }
      }

      m_resources[name] = resContNew;
      resContNew.incRefCounter(refName);

      return resContNew;
    }

    private void releaseResourceContainer(ResourceContainer resCont)
    {
      if(resCont == null) {
        return;
      }
      if(resCont.getLoadedAssets() != null) {
        foreach(UnityEngine.Object asset in resCont.getLoadedAssets()) {
          string objName = getNameOnly(asset.name);
          // Only entries still pointing at this container are removed, because a name first
          // registered by another container stays with that one.
          if(m_allResourceNameMap.ContainsKey(objName)) {
            ResourceContainer val = m_allResourceNameMap[objName];
            if(val == resCont) {
              m_allResourceNameMap.Remove(objName);
            }
          }
        }
      }
      resCont.release();
    }


    /// 現在保持しているリソースを全て解放（普通クリアしない）
    public void cleanup()
    {
      // Uses force, so NORMAL containers with remaining references are freed too; GAME_MAIN and
      // ALWAYS containers are untouched.
      fastAllRelease(PoolType.NORMAL, true);
    }

    public ResPoolUnity()
    {
    }

    public void addDeleteLink(ResourceContainer resCont)
    {
      if(resCont.poolType != PoolType.NORMAL) {
        return;
      }
      if(m_deleteResources.ContainsKey(resCont.name)) {
        Utilwl3d.log(4, "addDeleteLink: linked. name=" + resCont.name);
        return;
      }
      // Only idle containers are queued; a container that regained a reference is logged and
      // skipped.
      if(resCont.refCounter != 0) {
        Utilwl3d.log(4, "addDeleteLink: refCounter != 0. name=" + resCont.name);
        return;
      }
      m_deleteResources.Add(resCont.name, resCont);
    }

    public void removeDeleteLink(ResourceContainer resCont)
    {
      if(resCont.poolType != PoolType.NORMAL) {
        return;
      }
      if(!m_deleteResources.ContainsKey(resCont.name)) {
        return;
      }
      m_deleteResources.Remove(resCont.name);
    }

    /// <summary>
    /// 早急に使われていないリソースを解放する(refcnt==0同士)
    /// </summary>
    public void fastRelease(string name)
    {
      if(!m_resources.ContainsKey(name)) {
        return;
      }
      
      // Unlike the delete queue this works for any pool type, but only when no references remain.
      ResourceContainer resCont = (ResourceContainer)m_resources[name];
      if(resCont.refCounter != 0) {
        return;
      }
      // Leaving the delete queue first keeps proceed from releasing the container a second time.
      removeDeleteLink(resCont);
      releaseResourceContainer(resCont);
      m_resources.Remove(name);
    }

    /// <summary>
    /// 早急に使われていないリソースを解放する(refcnt==0同士)
    /// </summary>
    public void fastAllRelease(PoolType poolType, bool force)
    {
      Utilwl3d.log(2, "ResPoolUnity.fastAllRelease(" + poolType + ") force=" + force);
      m_deleteContainerNameList.Clear();
      // Containers are released inside the loop but removed from m_resources afterward, since the
      // dictionary cannot change while it is enumerated.
      foreach(System.Collections.Generic.KeyValuePair<string, ResourceContainer> kvp in m_resources) {
        ResourceContainer resCont = kvp.Value;
        if(resCont.poolType == poolType) {
          if(resCont.refCounter == 0) {
            removeDeleteLink(resCont);
            releaseResourceContainer(resCont);
            m_deleteContainerNameList.Add(kvp.Key);
          }
          else if(force) {
            Utilwl3d.log(4, "fastAllRelease: poolType=" + poolType + " refCounter != 0. name=" + resCont.name);
            removeDeleteLink(resCont);
            releaseResourceContainer(resCont);
            m_deleteContainerNameList.Add(kvp.Key);
          }
        }
      }
      if(m_deleteContainerNameList.Count > 0) {
        foreach(string str in m_deleteContainerNameList) {
          m_resources.Remove(str);
        }
        m_deleteContainerNameList.Clear();
      }
    }
	  
	/// <summary>
	/// 内部処理用。プールの処理を進める必要がある時に呼ぶ
	/// </summary>
	/// <param name="oneFrameSpeed">1.0fが60FPS動作</param>
    public void proceed(float oneFrameSpeed)
    {
      // Clamping to 1 caps the idle time added per call, so one long frame cannot free containers
      // early.
      if(oneFrameSpeed > 1) {
        oneFrameSpeed = 1;
      }
      
      // 参照カウンタが0になってから一定時間で解放
      m_deleteContainerNameList.Clear();
      long loadBegin = JavaSystem.currentTimeMillisStatic();
      foreach(System.Collections.Generic.KeyValuePair<string, ResourceContainer> kvp in m_deleteResources) {
        ResourceContainer resCont = kvp.Value;
        resCont.addDelElapsedTime(oneFrameSpeed);
        // At a speed of 1 per call the time reaches 5 after five calls and exceeds it on the
        // sixth; at 0.5 it takes eleven calls.
        if(resCont.delElapsedTime > 5) {
          releaseResourceContainer(resCont);
          m_deleteContainerNameList.Add(kvp.Key);
        }
      }
      if(m_deleteContainerNameList.Count > 0) {
        foreach(string str in m_deleteContainerNameList) {
          // The delete-queue key is the container's name, which is also its key in m_resources.
          ResourceContainer fi = m_resources[str];
          removeDeleteLink(fi);
          m_resources.Remove(str);
        }
        m_deleteContainerNameList.Clear();
      }
    } // proceed

    // 指定した名前のリソースの有無チェック
    public bool isExistsResource(string name)
    {
      // Checks path-stripped asset names only; containers holding just a texture or bytes never
      // match here.
      return m_allResourceNameMap.ContainsKey(getNameOnly(name));
    }

    /// <summary>
    /// リソース名からパス除去
    /// </summary>
    private string getNameOnly(string name)
    {
      string objName = name.Substring(name.LastIndexOf('/') + 1);
      return objName;
    }
    
    /// <summary>
    /// リソース解放
    /// </summary>
    public bool releaseResource(string name, string refName)
    {
      string objName = getNameOnly(name);
      if(m_allResourceNameMap.ContainsKey(objName)) {
        ResourceContainer resCont = m_allResourceNameMap[objName];
        // Returns true whenever the asset name is known, even if refName was not among the
        // container's holders.
        resCont.decRefCounter(refName);
        return true;
      } else {
        return false;      
      }
    }

    public bool addRefCounter(string name, string refName)
    {
      string objName = getNameOnly(name);

      // Unlike getResource, an unknown name is not loaded; the call just returns false.
      if(m_allResourceNameMap.ContainsKey(objName)) {
        ResourceContainer resCont = m_allResourceNameMap[objName];
        resCont.incRefCounter(refName);
        return true;
      }
      return false;
    }
  }
}
