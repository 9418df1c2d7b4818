/*
 * Keeps a process-wide table of textures loaded through ResPoolUnity, keyed by the part of the
 * file name after the last '/' and counted per named referrer. createFromFile reuses a registered
 * entry or loads a ResourceContainer and stores a new TextureInfo in a freed slot or at the end.
 * When a TextureInfo from the NORMAL pool drops to zero references, it queues itself in the delete
 * map. proceed, called once per frame, ages the queued entries and releases the old ones within a
 * small time budget. makeTextures builds a TextureInfoArray that holds its own references until
 * its release is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace miveVan
{
    /// <summary>
    /// Texture ids are slot indexes into m_texInfoArray and stay stable while an entry lives. Slot
    /// 0 doubles as the fallback texture for bad ids.
    /// </summary>
    public class TextureArrayUnity
    {
        public TextureArrayUnity()
        {
        }

        // singleton
        private static TextureArrayUnity ms_instance = new TextureArrayUnity();
        public static TextureArrayUnity getCommon()
        {
            return TextureArrayUnity.ms_instance;
        }
        
        


        /// <summary>
        /// Returns an empty string for an out-of-range id and for a slot that has been freed
        /// (null).
        /// </summary>
        public string getName(int id)
        {
            if( id >= 0 && id < m_texInfoArray.Count && m_texInfoArray[id] != null ){
                return m_texInfoArray[id].nameOnly;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// A null input gives null and an empty input gives an empty array. Ids below 0 or past the
        /// table map to slot 0, and stay null if the table is empty. For example, ids {2, -1, 9}
        /// with 5 entries give entries 2, 0, 0. A valid id whose slot was freed stays null. Every
        /// filled slot takes a reference through set, so the caller must call release on the
        /// result.
        /// </summary>
        public TextureInfoArray makeTextures(int[] texIdArray, string refName)
        {
            if( texIdArray == null ){
                return null;
            }
            if( texIdArray.Length == 0 ){
                return new TextureInfoArray(0, refName);
            }
            
            TextureInfoArray tia = new TextureInfoArray(texIdArray.Length, refName);
            for( int i=0; i < texIdArray.Length; ++i ){
                int texId = texIdArray[i];
                if( texId < 0 ){
                    if( m_texInfoArray.Count != 0 ){
                        tia.set(i, m_texInfoArray[0]);                        
                    }
                }else if( texId >= m_texInfoArray.Count ){
                    if( m_texInfoArray.Count != 0 ){
                        tia.set(i, m_texInfoArray[0]);                        
                    }
                }else{
                    tia.set(i, m_texInfoArray[texId]);
                }
            }
            return tia;
        }
        
        

        /// <summary>
        /// Releases every live entry whatever its count, since TextureInfo.release only logs a
        /// nonzero count. It then empties all lookup tables and the deletion queue.
        /// </summary>
        public void destroyAll()
        {
            foreach( TextureInfo ti in m_texInfoArray ){
                if( ti == null ){
                    continue;
                }
                ti.release();
            }
            m_texInfoArray.Clear();
            m_nameIdMap.Clear();
            m_freeIndexList.Clear();
            m_deleteResources.Clear();
            m_deleteKeyList.Clear();
        }
        
        /// <summary>
        /// Keeps only the text after the last '/'. For example, "tex/ui/icon" gives "icon". With no
        /// '/', LastIndexOf returns -1 and Substring(0) gives the whole name. Paths that differ
        /// only by directory therefore share one entry.
        /// </summary>
        private string getNameOnly(string name)
        {
            if( name.Length == 0 ){
                return string.Empty;
            }
            int pos = name.LastIndexOf('/');
            return name.Substring(pos+1);
        }
        
        //====================================================================
        //! リソースが取れるかの確認
        //! param: name 
        //--------------------------------------------------------------------
        public bool checkCreate( string name, ResPoolUnity resPool )
        {
            // A registered entry counts as available without asking the pool. Otherwise the pool
            // is checked with the full path.
            string nameOnly = getNameOnly(name);
            if( m_nameIdMap.ContainsKey(nameOnly) ){
                return true;
            }
            
            return resPool.isExistsResource(name);
        }
        
        
        
        //====================================================================
        //! 探しに行くかどうか
        //! param: name 
        //--------------------------------------------------------------------
        public bool contains( string name )
        {
            string nameOnly = getNameOnly(name);
            return m_nameIdMap.ContainsKey(nameOnly);
        }
        
        
        //====================================================================
        //! 名前からインデックスを検索
        //! param: name 
        //--------------------------------------------------------------------
        public int indexOf( string name )
        {
            string nameOnly = getNameOnly(name);
            return m_nameIdMap.ContainsKey(nameOnly) ? m_nameIdMap[nameOnly] : -1;
        }

        
        //====================================================================
        //! 参照カウンタを減らす
        //! param: index
        //! param: refName 
        //--------------------------------------------------------------------
        public bool releaseRefCounter( int index, string refName )
        {
            // Returns false when the index is out of range or the slot was freed. Otherwise it
            // drops the reference tagged refName, which may queue the entry for deletion.
            if( index < 0 || index >= m_texInfoArray.Count ){
                return false;
            }
            TextureInfo ti = m_texInfoArray[index];
            if( ti == null ){
                return false;
            }
            ti.decRefCounter( refName );
            return true;
        }

        //====================================================================
        //! ファイルから生成
        //--------------------------------------------------------------------
        public int createFromFile( string name, ResPoolUnity resPool, string refName )
        {
            // An already registered texture just gains a reference and its slot, without touching
            // the pool.
            string nameOnly = getNameOnly(name);
            if( m_nameIdMap.ContainsKey(nameOnly) ){
                int index = m_nameIdMap[nameOnly];
                TextureInfo ti = m_texInfoArray[index];
                ti.incRefCounter(refName);
                return index;
            }
        
            // The container reference is tagged with this derived name, e.g. refName "ui" gives
            // "ui.TextureArrayUnity.createFromFile". TextureInfo.release later drops it under the
            // same tag.
            string resContRefName = refName + ".TextureArrayUnity.createFromFile";
            ResPoolUnity.ResourceContainer resCont = resPool.getResourceToResourceContainer(name, resContRefName);
            // Returns -1 when the pool cannot supply the resource, and nothing is registered.
            if( resCont == null ){
                return -1;
            }
            
            return create( name, resCont, resContRefName, refName );
        }

 

        
        //====================================================================
        //! 生成
        //--------------------------------------------------------------------
        private int create( string name, ResPoolUnity.ResourceContainer resCont, string resContRefName, string refName )
        {
            // Repeats the lookup so a name registered under this key only gains a reference and is
            // not added twice.
            string nameOnly = getNameOnly(name);
            if( m_nameIdMap.ContainsKey(nameOnly) ){
                int index = m_nameIdMap[nameOnly];
                TextureInfo ti = m_texInfoArray[index];
                ti.incRefCounter(refName);
                return index;
            }

            // The new entry starts at zero references, and its constructor looks up the Texture in
            // the container by the full name.
            TextureInfo retTex = new TextureInfo(this, name, nameOnly, resCont, resContRefName);
            int texIndex;
            
            // The oldest freed slot is reused first, so the indexes of the other entries do not
            // move. For example, with [A, null, C] and a free list of [1], the new texture gets id
            // 1.
            if( m_freeIndexList.Count > 0 ){
                texIndex = m_freeIndexList[0];
                m_freeIndexList.RemoveAt(0);
                m_texInfoArray[texIndex] = retTex;
            }else{
                texIndex = m_texInfoArray.Count;
                m_texInfoArray.Add(retTex);
            }
            // The count is raised only after the slot and name map are set. incRefCounter also
            // clears any deletion link for this name.
            m_nameIdMap[nameOnly] = texIndex;

            retTex.incRefCounter(refName);
            return texIndex;
        }
        
        
        //====================================================================
        //! 削除リンクに追加
        //! param: ti
        //--------------------------------------------------------------------
        public void addDeleteLink( TextureInfo ti )
        {
            // A repeated link is only logged here. The queue is keyed by nameOnly and takes only
            // entries at zero references.
            if( m_deleteResources.ContainsKey(ti.nameOnly) ){
                wl3d.Utilwl3d.log( 4, "TextureArrayUnity.addDeleteLink: linked. name=" + ti.name );
            }

            if( ti.refCounter != 0 ){
                wl3d.Utilwl3d.log( 4, "TextureArrayUnity.addDeleteLink: refCounter != 0. name=" + ti.name );
                return;
            }
            m_deleteResources.Add( ti.nameOnly, ti );
        }
        
        
        
        //====================================================================
        //! 削除リンクから除去
        //! param: ti
        //--------------------------------------------------------------------
        public void removeDeleteLink( TextureInfo ti )
        {
            // Called from incRefCounter, so taking a new reference cancels a pending deletion.
            if( !m_deleteResources.ContainsKey(ti.nameOnly) ){
                return;
            }
            
            m_deleteResources.Remove(ti.nameOnly);
        }
        
        
        
        //====================================================================
        //! ResourceContainerの破棄
        //! use: 参照が無い場合に単体で使用
        //! param: ti
        //--------------------------------------------------------------------
        private void removeTextureInfo( TextureInfo ti )
        {
            // The slot is found again by name because TextureInfo does not store its own index.
            if( ti.refCounter != 0 ){
                // ここには来ない
                wl3d.Utilwl3d.log( 4, "removeTextureInfo: refCounter != 0. name=" + ti.name );
                return;
            }

            int idx = indexOf( ti.name );            
            if( idx < 0 ){
                wl3d.Utilwl3d.log( 4, "removeTextureInfo: not found textureIndex. name=" + ti.name );
                return;
            }
            // Slot 0 is kept loaded even at zero references, because makeTextures falls back to
            // it. proceed still drops it from the queue.
            if( 0 == idx ){
                // ダミー
                return;
            }
            string nameOnly = ti.nameOnly;
            
            // The name is unmapped and the slot nulled before being freed, so indexOf, getName and
            // makeTextures stop seeing it before create can reuse the slot.
            m_nameIdMap.Remove(nameOnly);
            ti.release();
            m_texInfoArray[idx] = null;
            m_freeIndexList.Add(idx);
        }
        
        
        //====================================================================
        //! 解放用の処理
        //! param: oneFrameSpeed 
        //--------------------------------------------------------------------
        public void proceed( float oneFrameSpeed )
        {
            // The step is capped at 1.0 per call. This limits both how far a queued entry ages and
            // how much of the wait is counted down.
            if( oneFrameSpeed > 1.0f ){
                oneFrameSpeed = 1.0f;
            }
                        
            // Entries age only on calls that run a pass. During a wait no timer advances, so the
            // 3.0 threshold counts pass calls and not wall time.
            if( m_waitProcTime <= 0 ){
                m_waitProcTime = 0;
                long startTime = wrap.JavaSystem.currentTimeMillisStatic();
                if( m_deleteResources.Count > 0 ){
                    foreach( KeyValuePair<string,TextureInfo> it in m_deleteResources ){
                        TextureInfo ti = it.Value;
                        ti.addDelElapsedTime(oneFrameSpeed);
                        if( ti.delElapsedTime > 3.0f ){
                            long elapsedTime = wrap.JavaSystem.currentTimeMillisStatic() - startTime;
                            // At least one entry is removed per pass. Once more than
                            // m_deleteLimitTime milliseconds have passed, further old entries are
                            // skipped and stay queued for a later pass.
                            if( m_deleteKeyList.Count != 0 && elapsedTime > m_deleteLimitTime ){
                                continue;
                            }
                            removeTextureInfo(ti);
                            // Keys are collected and removed after the loop, because removing from
                            // a Dictionary while enumerating it throws InvalidOperationException.
                            m_deleteKeyList.Add(it.Key);
                        }
                    }
                }
                
                if( m_deleteKeyList.Count > 0 ){
                    foreach( string key in m_deleteKeyList ){
                        m_deleteResources.Remove(key);
                    }
                    long elapsedTime = wrap.JavaSystem.currentTimeMillisStatic() - startTime;
                    // A pass over its budget waits 1000 ms and a pass within it waits 100 ms. With
                    // a step of 0.016, a 100 ms wait lasts about 7 calls (16 ms each). A pass that
                    // deletes nothing sets no wait, so the next call runs again.
                    if( elapsedTime > m_deleteLimitTime ){
                        wl3d.Utilwl3d.log( 3, "TextureArrayUnity.proceed: totalElapsedTime=" + elapsedTime + " deletedCount=" + (m_deleteKeyList.Count) );
                        m_waitProcTime = 1000;
                    }else{
                        m_waitProcTime = 100;
                    }
                    m_deleteKeyList.Clear();
                }
            }else{
                m_waitProcTime -= (int)(oneFrameSpeed * 1000.0f);
            }
        }



        /// <summary>
        /// Milliseconds left before the next deletion pass; zero or below means run now.
        /// </summary>
        private int m_waitProcTime;
        
        /// <summary>
        /// Slots indexed by texture id; a null slot was freed and is listed in m_freeIndexList.
        /// </summary>
        private List<TextureInfo> m_texInfoArray = new List<TextureInfo>();
        /// <summary>
        /// Maps the name without its directory to its slot in m_texInfoArray.
        /// </summary>
        private Dictionary<string,int> m_nameIdMap = new Dictionary<string,int>();

        /// <summary>
        /// Entries at zero references waiting for proceed, keyed by the name without its directory.
        /// </summary>
        private Dictionary<string,TextureInfo> m_deleteResources = new Dictionary<string,TextureInfo>();

        private List<int> m_freeIndexList = new List<int>();
        private List<string> m_deleteKeyList = new List<string>();
        /// <summary>
        /// Per-pass deletion budget in milliseconds, measured with currentTimeMillisStatic.
        /// </summary>
        private int m_deleteLimitTime = 5;





        /// <summary>
        /// A fixed-size set of texture entries for one user. Each filled slot holds one reference
        /// tagged "TextureInfoArray." plus the refName given to the constructor.
        /// </summary>
        public class TextureInfoArray : System.Collections.IEnumerable
        {
            public TextureInfoArray(int num, string refName)
            {
                m_refName = "TextureInfoArray." + refName;
                m_array = new TextureInfo[num];
            }
            
            public int Length {
                get {
                    // Reports 0 once release has run, because release nulls the backing array.
                    return m_array == null ? 0 : m_array.Length;
                }
            }
            public TextureInfo this[int index] {
                get {
                    return at(index);
                }
            }
            public System.Collections.IEnumerator GetEnumerator()
            {
                // Enumerates the raw slots, including null ones.
                return m_array.GetEnumerator();
            }


            public TextureInfo at(int index)
            {
                if( m_array == null ){
                    return null;
                }
                if( index < 0 || index >= m_array.Length ){
                    return null;
                }
                return m_array[index];
            }
            /// <summary>
            /// Setting the same entry again is a no-op, so its count is not raised twice. Replacing
            /// an entry drops the old reference before adding the new one. Out-of-range indexes and
            /// a released array are ignored.
            /// </summary>
            public void set(int index, TextureInfo ti)
            {
                if( m_array == null ){
                    return;
                }
                if( index < 0 || index >= m_array.Length ){
                    return;
                }
                TextureInfo cur = m_array[index];
                if( cur == ti ){
                    return;
                }
                if( cur != null ){
                    cur.decRefCounter(m_refName);
                }
                if( ti != null ){
                    ti.incRefCounter(m_refName);
                }
                m_array[index] = ti;
            }
            /// <summary>
            /// Drops one reference per filled slot. The object then acts as empty: at and set
            /// return without effect.
            /// </summary>
            public void release()
            {
                if( m_array == null ){
                    return;
                }
                for( int i = 0; i < m_array.Length; ++i ){
                    if( m_array[i] == null ){
                        continue;
                    }
                    m_array[i].decRefCounter(m_refName);
                    m_array[i] = null;
                }
                m_array = null;
            }


            private string m_refName;
            private TextureInfo[] m_array;
        }
        

        
        
        /// <summary>
        /// One registered texture with its container, its reference count and the list of referrer
        /// tags behind that count.
        /// </summary>
        public class TextureInfo
        {
            public TextureInfo(TextureArrayUnity texArray, string name, string nameOnly, ResPoolUnity.ResourceContainer resCont, string resContRefName)
            {
                m_texArray = texArray;
                m_name = name;
                m_nameOnly = nameOnly;
                m_resContRefName = resContRefName;

                m_resCont = resCont;
                m_texture = m_resCont.findObject(name, "TextureInfo") as Texture;
            }

            /// <summary>
            /// Releases the container even when references remain, only logging the count.
            /// </summary>
            public void release()
            {
                if( refCounter != 0 ){
                    wl3d.Utilwl3d.log( 4, "TextureInfo.release: refCounter is not 0! refCounter=" + refCounter + " name=" + m_name );
                }
                
                destroyTexture();
                if( m_resCont != null ){
                    // The container name is read before m_resCont is cleared, then passed to the
                    // common pool's fastRelease.
                    string resName = m_resCont.name;
                    m_resCont.decRefCounter(m_resContRefName);
                    m_resCont = null;
                    ResPoolUnity.getCommonPool().fastRelease(resName);
                }
            }

            /// <summary>
            /// Only clears this object's reference to the Texture; the Unity object itself is not
            /// destroyed here.
            /// </summary>
            private void destroyTexture()
            {
                if( m_texture != null ){
                    m_texture = null;
                }
            }



            public string name {
                get {
                    return m_name;
                }
            }
            public string nameOnly {
                get {
                    return m_nameOnly;
                }
            }
            public Texture texture {
                get {
                    return m_texture;
                }
            }
            public int refCounter {
                get {
                    return m_refCount;
                }
            }



            /// <summary>
            /// Each call adds one tag, so the same refName may appear several times and needs the
            /// same number of decRefCounter calls. Any pending deletion is cancelled and its timer
            /// reset.
            /// </summary>
            public void incRefCounter(string name)
            {
                m_refNameMap.Add(name);
                m_refCount += 1;
                m_texArray.removeDeleteLink(this);
                m_delElapsedTime = 0.0f;
            }
            /// <summary>
            /// Removes only the first tag equal to name. An unknown tag is logged but still lowers
            /// a positive count. The count does not go below zero.
            /// </summary>
            public void decRefCounter(string name)
            {
                bool chk = false;
                for( int i = 0; i < m_refNameMap.Count; ++i ){
                    if( m_refNameMap[i].Equals(name) ){
                        m_refNameMap.RemoveAt(i);
                        chk = true;
                        break;
                    }
                }
                if( !chk ){
                    wl3d.Utilwl3d.log( 4, "ResPoolUnity.TextureResource.decRefCounter: not found refName. name=" + name + " textureName=" + m_name );
                }

                if( m_refCount <= 0 ){
                    return;
                }
                m_refCount -= 1;
                if( refCounter == 0 ){
                    // Only textures from the NORMAL pool are queued for delayed deletion; others
                    // stay registered at zero references.
                    if( m_resCont?.poolType == ResPoolUnity.PoolType.NORMAL ){
                        m_texArray.addDeleteLink(this);
                        m_delElapsedTime = 0.0f;
                    }
                }
            }

            

            public float delElapsedTime {
                get {
                    return m_delElapsedTime;
                }
            }
            /// <summary>
            /// Called by proceed with the per-frame step while the entry is queued for deletion.
            /// </summary>
            public void addDelElapsedTime(float t)
            {
                m_delElapsedTime += t;
            }
            


            private TextureArrayUnity m_texArray;
            private string m_name;
            private string m_nameOnly;
            private string m_resContRefName;
            
            private ResPoolUnity.ResourceContainer m_resCont;
            private Texture m_texture;

            private int m_refCount;
            private float m_delElapsedTime;
            /// <summary>
            /// Referrer tags, one per held reference, used for matching in decRefCounter.
            /// </summary>
            private List<string> m_refNameMap = new List<string>();
            private readonly string REF_NAME = "TextureArrayUnity.TextureInfo";
        }

    }
}
