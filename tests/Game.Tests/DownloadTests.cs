// Resources and downloads against the game server stand-in: the index lists and the common resources through
// ResourceManager (server, then cache), the resource pool and the texture array, image download by path and item icons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using misaRex;
using miveVan;
using UnityEngine;
using util;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts on a fresh engine and a cleared instance registry holding this class's game
	/// data set, resource manager and content manager, so game code that looks them up there uses
	/// these.
	/// </summary>
	public class DownloadTests : ServerTest
	{
		/// <summary>
		/// Records how many times each callback fired and the data array of the latest ready call;
		/// tests poll these counts through run.
		/// </summary>
		private class Observer : IResourceManagerObserver
		{
			public int ready, deleted;
			public IDownloadResource[] datas;

			public void resourcesReady(int id, ResourceIdDataSet[] idList, IDownloadResource[] datas)
			{
				ready++;
				this.datas = datas;
			}

			public void requestDeleted(int id, ResourceIdDataSet[] idList)
			{
				deleted++;
			}
		}

		/// <summary>
		/// Not readonly: the index-list test swaps in a new manager to act as a fresh start.
		/// </summary>
		private ResourceManager m_rm = new ResourceManager();
		private readonly GetContentManager m_gcm = new GetContentManager();
		private readonly GameDataSet m_gds = new GameDataSet();

		public DownloadTests()
		{
			EngineHost.Reset();
			InstanceManager im = InstanceManager.getInstance();
			im.clear();
			im.setInstance(INSTANCEID.GAMEDATASET, m_gds);
			im.setInstance(INSTANCEID.RESOURCE_MANAGER, m_rm);
			im.setInstance(INSTANCEID.GETCONTENT_MANAGER, m_gcm);
		}

		/// <summary>
		/// Undoes shared singleton state: commons held by the "test" owner, the common texture
		/// array, every pool type, download infos for the login ids and CM999999, and the resources
		/// folder override, so Resources.Root returns to its default folders.
		/// </summary>
		public override void Dispose()
		{
			CommonResourceManager.getInstance().releaseCommonResources("test");
			TextureArrayUnity.getCommon().destroyAll();
			foreach (ResPoolUnity.PoolType type in Enum.GetValues<ResPoolUnity.PoolType>())
				ResPoolUnity.getCommonPool().fastAllRelease(type, true);
			foreach (string id in GameServer.ResourceService.LOGIN_IDS.Append("CM999999"))
				DownloadResourceInfoManager.getInstance().fastReleaseDownloadResourceInfo(new wrap.String(id));
			Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", null);
			base.Dispose();
		}

		// Steps frames (the managers are pumped as GameMain pumps them) until done or 5 s.
		private bool run(Func<bool> done)
		{
			// Polls against the wall clock with a 5 ms sleep per pass; a timeout returns false so
			// the calling assert fails instead of hanging.
			for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end; Thread.Sleep(5))
			{
				EngineHost.Step(1f / 30f);
				m_rm.proceed();
				m_gcm.proceed();
				if (done())
					return true;
			}
			return false;
		}

		// The login resource list, read as the login reply would carry it.
		private ResourceIdDataSet[] loginList()
		{
			string s = "";
			byte[] b = GameServer.ResourceService.get("/resource/list", ref s);
			// The reply is a 32-bit count and then, per entry, a string read by readString8, an
			// 8-bit hash length with that many hash bytes, and a 32-bit value given as the third
			// constructor argument.
			BinaryAdapter ba = new BinaryAdapter(b, 0, b.Length);
			ResourceIdDataSet[] ids = new ResourceIdDataSet[ba.readInt32()];
			for (int i = 0; i < ids.Length; i++)
			{
				wrap.String id = ba.readString8();
				byte[] hash = new byte[ba.readInt8()];
				ba.readData(hash, hash.Length);
				ids[i] = new ResourceIdDataSet(id, hash, ba.readInt32());
			}
			return ids;
		}

		private ResourceIdDataSet[] common(ResourceIdDataSet[] list)
		{
			// Keeps the entries whose id begins with CM, in list order, which the stored list is
			// compared against by index.
			return list.Where(r => r.getId().ToString().StartsWith("CM")).ToArray();
		}

		[Fact]
		public void IndexListsAreReadSavedAndThenTakenFromTheCache()
		{
			DownloadModelInfoManager2 dmim = new DownloadModelInfoManager2();
			// A null list on a new manager is refused; later in this test the same call is
			// accepted once a stored common list has been loaded.
			Assert.False(dmim.startLoad(0, null));
			Assert.True(dmim.startLoad(0, loginList()));
			Assert.True(dmim.isDownloadingInfo());
			// Starting from the login list queues three server requests; the restart below expects
			// none.
			Assert.Equal(3, m_rm.getServerRequestQueueNum());
			Assert.True(run(() => !dmim.isDownloadingInfo()));
			Assert.False(dmim.isDownloadInfoError());
			Assert.Equal("MD000002", dmim.getDownloadModelInfo(2).getDataName().ToString());
			Assert.NotNull(dmim.getDownloadTextureInfo(new wrap.String("TX000001")));
			Assert.Equal(3, dmim.getSoundResouceIdDataSet().Length);
			Assert.True(dmim.checkResourceList(loginList()));
			Assert.NotNull(CacheLib.load("FL000001"));

			// A new start: the common list comes back from storage and the lists from the cache, with the server gone.
			m_server.close();
			foreach (ResourceIdDataSet rid in loginList())
				DownloadResourceInfoManager.getInstance().fastReleaseDownloadResourceInfo(rid.getId());
			m_rm = new ResourceManager();
			InstanceManager.getInstance().setInstance(INSTANCEID.RESOURCE_MANAGER, m_rm);
			dmim = new DownloadModelInfoManager2();
			dmim.loadStorageCommonResourceIdList();
			ResourceIdDataSet[] stored = dmim.getCommonResouceIdDataSet();
			Assert.Equal(new[] { "CM000001", "CM000002" }, stored.Select(r => r.getId().ToString()));
			// The stored entry keeps the hash the server listed, not just the id.
			Assert.Equal(common(loginList())[1].getHash(), stored[1].getHash());
			Assert.True(dmim.startLoad(0, null));
			Assert.Equal(0, m_rm.getServerRequestQueueNum());
			Assert.True(run(() => !dmim.isDownloadingInfo()));
			Assert.Equal("MD000001", dmim.getDownloadModelInfo(1).getDataName().ToString());
		}

		[Fact]
		public void CommonResourcesAreRegisteredAndReleasedByReferenceCount()
		{
			ResourceIdDataSet[] ids = common(loginList());
			CommonResourceManager crm = CommonResourceManager.getInstance();
			ResPoolUnity pool = ResPoolUnity.getCommonPool();
			Observer obs = new Observer();
			m_rm.autoDLGetBytesFromResourceIds(ids, 7, null, 1, false, obs);
			Assert.True(m_rm.containsSendQueue(ids));
			Assert.True(run(() => obs.ready == 1));
			// Bytes alone register nothing: the common set counts as loaded only after each
			// download is passed to registerCommonResource.
			Assert.False(crm.isLoadedCommonResources(ids, "test"));
			// A download whose bundle does not open registers nothing, so the good one that follows is taken.
			crm.registerCommonResource(new DownloadResourceInfo(new wrap.String("CM000001"), new byte[] { 0x50, 0x4B, 3, 4 }));
			Assert.False(crm.isLoadedCommonResources(ids.Take(1).ToArray(), "test"));
			foreach (IDownloadResource d in obs.datas)
				crm.registerCommonResource(d);
			Assert.True(crm.isLoadedCommonResources(ids, "test"));
			Assert.True(pool.isExistsResource("cm000001_icon"));
			Assert.False(pool.isExistsResource("cm000002_face"));
			// Asking for CM000002's container under owner x takes a reference, given back on the
			// next line under the same owner, so x does not keep that container alive when the
			// commons are removed.
			Assert.Equal(ResPoolUnity.PoolType.ALWAYS, pool.getResourceContiner("CM000002", "x").poolType);
			pool.releaseResource("cm000002_mtxt", "x");

			// A container someone still holds stays in the pool, and a new copy is tracked on it.
			Assert.IsType<TextAsset>(pool.getResource("cm000001_mtxt", "game"));
			Assert.Equal(2, crm.removeCommonResources(ids, "test"));
			Assert.True(pool.isExistsResourceContiner("CM000001"));
			Assert.False(pool.isExistsResourceContiner("CM000002"));
			DownloadResourceInfo cm2 = (DownloadResourceInfo)obs.datas[1];
			Assert.Equal(0, cm2.refCounter);
			crm.registerCommonResource(obs.datas[0]);
			Assert.True(crm.isLoadedCommonResources(ids.Take(1).ToArray(), "test"));
			pool.releaseResource("cm000001_mtxt", "game");
			crm.releaseCommonResources("test");
			Assert.False(pool.isExistsResourceContiner("CM000001"));
		}

		[Fact]
		public void PoolFreesAResourceWhenItsLastReferenceGoes()
		{
			string s = "";
			DownloadResourceInfo png = new DownloadResourceInfo(new wrap.String("TX1"), GameServer.ResourceService.get("/content/a.png", ref s));
			ResPoolUnity pool = new ResPoolUnity();
			ResPoolUnity.ResourceContainer c = pool.registResourceContainer("TX1", png, ResPoolUnity.PoolType.NORMAL, "a");
			Assert.Same(c, pool.getResourceContiner("TX1", "b"));
			Assert.Null(pool.getResource("TX1", "c"));
			c.decRefCounter("c");
			Texture tex = c.getTextureResource("t").texture;
			Assert.Equal(16, tex.width);
			c.decRefCounter("a");
			pool.proceed(1f);
			// b was the last owner: the container survives five 1 s proceeds after this and goes
			// on the sixth, when the download's count is back to zero.
			c.decRefCounter("b");
			for (int i = 0; i < 5; i++)
				pool.proceed(1f);
			Assert.True(pool.isExistsResourceContiner("TX1"));
			pool.proceed(1f);
			Assert.False(pool.isExistsResourceContiner("TX1"));
			Assert.Equal(0, png.refCounter);
			// The texture is destroyed by the next frame; it is compared with == because a
			// destroyed engine object equals null while the reference itself stays non-null.
			EngineHost.Step(0f);
			Assert.True(tex == null);
		}

		[Fact]
		public void TextureArrayHandsOutAndReleasesIds()
		{
			string dir = Path.Combine(m_data, "res");
			Directory.CreateDirectory(Path.Combine(dir, "ui"));
			string s = "";
			foreach (string name in new[] { "base", "a", "b" })
				File.WriteAllBytes(Path.Combine(dir, "ui", name + ".png"), GameServer.ResourceService.get("/content/x.png", ref s));
			// Points Resources.Root at the folder just written, so ui/base, ui/a and ui/b load
			// from these copies.
			Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", dir);
			TextureArrayUnity ta = TextureArrayUnity.getCommon();
			ResPoolUnity pool = ResPoolUnity.getCommonPool();
			// Ids are handed out in load order from 0; loading a name again under another owner
			// returns its existing id, and a missing file gives -1.
			Assert.Equal(0, ta.createFromFile("ui/base", pool, "r"));
			int a = ta.createFromFile("ui/a", pool, "r");
			Assert.Equal(1, a);
			Assert.Equal(a, ta.createFromFile("ui/a", pool, "r2"));
			Assert.Equal(-1, ta.createFromFile("ui/none", pool, "r"));
			TextureArrayUnity.TextureInfoArray arr = ta.makeTextures(new[] { a, 99 }, "list");
			Assert.Equal("a", arr[0].texture.name);
			// Id 99 was never handed out and comes back as the texture with id 0.
			Assert.Equal("base", arr[1].texture.name);
			arr.release();
			ta.releaseRefCounter(a, "r");
			ta.releaseRefCounter(a, "r2");
			// With the array and both owners released, four 1 s proceeds free a: its name clears,
			// its pool container goes and its id 1 is reused for the next file.
			for (int i = 0; i < 4; i++)
				ta.proceed(1f);
			Assert.False(ta.contains("a"));
			Assert.Equal("", ta.getName(a));
			Assert.False(pool.isExistsResourceContiner("ui/a"));
			Assert.Equal(a, ta.createFromFile("ui/b", pool, "r"));
			Assert.True(pool.isExistsResource("ui/b"));
		}

		[Fact]
		public void ImagePathDownloadsIntoItsTexture()
		{
			GameObject go = new GameObject("banner");
			UITexture ui = go.AddComponent<UITexture>();
			ui.width = 100;
			ui.height = 100;
			DownloadImagePath dl = go.AddComponent<DownloadImagePath>();
			dl.m_uiTexture = ui;
			dl.ImagePath = "banner/top.png";
			Assert.True(run(() => ui.mainTexture != null));
			Assert.Equal("banner/top.png", ui.mainTexture.name);
			Assert.Equal(100, ui.width);
			Assert.Equal(50, ui.height);
			// A new path replaces the image, and the one shown before is freed.
			Texture first = ui.mainTexture;
			dl.ImagePath = "banner/next.png";
			Assert.True(run(() => ui.mainTexture != first));
			EngineHost.Step(0f);
			Assert.True(first == null);
		}

		[Fact]
		public void ItemIconShowsItsImageOrItsNoImageSprite()
		{
			DownloadItemIcon image = icon(100, (int)ITEM_ICON_TYPE.IMAGE);
			DownloadItemIcon none = icon(101, (int)ITEM_ICON_TYPE.NO_IMAGE);
			DownloadItemIcon sprite = icon(102, 5);
			UITexture tex = part<UITexture>(image, "m_uiTexture");
			Assert.True(run(() => tex.mainTexture != null));
			// The IMAGE icon downloads the item's thumbnail and hides the no-image sprite,
			// NO_IMAGE does the reverse, and icon number 5 only sets the sprite name.
			Assert.Equal("thumbnail/item_100_1.png", tex.mainTexture.name);
			Assert.False(part<UISprite>(image, "m_uiNoImage").gameObject.activeSelf);
			Assert.True(part<UISprite>(none, "m_uiNoImage").gameObject.activeSelf);
			Assert.False(part<UITexture>(none, "m_uiTexture").gameObject.activeSelf);
			Assert.Equal("item_icon_5", part<UISprite>(sprite, "m_uiIcon").spriteName);
			Assert.Null(m_gds.m_thumbnailImage.getImageData(101));
		}

		private static T part<T>(DownloadItemIcon icon, string field)
		{
			// Reads a private instance field by name; a misspelt name leaves GetField returning
			// null and the call throws.
			return (T)typeof(DownloadItemIcon).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon);
		}

		// An icon as its prefab would have it: texture, sprite and no-image sprite on children.
		private static DownloadItemIcon icon(int itemSrcId, int iconNo)
		{
			GameObject go = new GameObject("icon");
			DownloadItemIcon icon = go.AddComponent<DownloadItemIcon>();
			foreach (string field in new[] { "m_uiTexture", "m_uiIcon", "m_uiNoImage" })
			{
				GameObject child = new GameObject(field);
				child.transform.parent = go.transform;
				FieldInfo f = typeof(DownloadItemIcon).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
				// UITexture fields get a UITexture child and every other field a UISprite, each
				// child hung under the icon before SetItemSrcId runs.
				f.SetValue(icon, f.FieldType == typeof(UITexture) ? child.AddComponent<UITexture>() : child.AddComponent<UISprite>());
			}
			icon.SetItemSrcId(itemSrcId, 1, iconNo);
			return icon;
		}

		[Fact]
		public void FailedDownloadsReachTheObserverAsNull()
		{
			// An unknown id with no hash, a known id with a made-up hash, and a real common entry
			// from the server list.
			ResourceIdDataSet[] ids = {
				new ResourceIdDataSet(new wrap.String("CM999999"), null, 0),
				new ResourceIdDataSet(new wrap.String("CM000001"), new byte[16] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, 0),
				common(loginList())[1],
			};
			Observer obs = new Observer();
			m_rm.autoDLGetBytesFromResourceIds(ids, 1, null, 0, false, obs);
			// Failures do not drop the request: one ready call arrives, with null in the failed
			// slots and data in the good one.
			Assert.True(run(() => obs.ready == 1));
			Assert.Null(obs.datas[0]);
			Assert.Null(obs.datas[1]);
			Assert.NotNull(obs.datas[2]);

			// Cancelled: told as deleted, never ready; and a server that is gone fails the image too.
			m_rm.autoDLGetBytesFromResourceIds(ids.Take(1).ToArray(), 2, null, 0, false, obs);
			// Cancelling right after queuing reports the request once through requestDeleted and
			// leaves the server queue empty.
			m_rm.cancelDLFromObserver(obs, -1);
			Assert.Equal(1, obs.deleted);
			Assert.Equal(0, m_rm.getServerRequestQueueNum());
			m_server.close();
			GameObject go = new GameObject("banner");
			DownloadImagePath dl = go.AddComponent<DownloadImagePath>();
			dl.m_uiTexture = go.AddComponent<UITexture>();
			dl.ImagePath = "banner/top.png";
			// With the server closed the image component gives up by disabling itself, leaving no
			// texture; the cancelled request never reached resourcesReady.
			Assert.True(run(() => !dl.enabled));
			Assert.Null(dl.m_uiTexture.mainTexture);
			Assert.Equal(1, obs.ready);
		}
	}
}
