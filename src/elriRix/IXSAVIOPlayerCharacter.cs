/*
 * Keeps the model type, equipment, label, pose and transform of one character. It builds a
 * GameObject with ModelBehaviour and CharacterParam and registers it with UnityLink under a link
 * key. Instead of rendering, draw writes a text record through EngineHost.Record. setModel marks
 * the model as loading and builds it at once, unless loading is async and the type has not been
 * cached. In that case finishLoad, called from proceed or isModelCreated, builds it from the next
 * frame on. The name table, the cached types and the link key counter are static and shared by
 * every instance.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using wl3d;
using zalbeRo;

namespace elriRix
{
	/// <summary>
	/// 3D キャラクターのモデル. 描画エンジンの部分なので、ここにあるのは素朴な代わり: 渡された型・装備・名前・姿勢・変換を覚え、
	/// Unity 側にリンクの GameObject (ModelBehaviour と CharacterParam) を作り、draw() で描画リストに書く.
	/// キャラクター選択とプレビュー (CharaViewRender) で共用する.
	/// </summary>
	public class IXSAVIOPlayerCharacter
	{
		// 装備 1 つ分 (m_weaponType は武器の種類、武器でなければ 0)
		public class EquipItemInfo
		{
			public int m_weaponType;
		}

		/// <summary>
		/// Shared across instances: display names by model type, types already built with caching
		/// on, and the next link key to hand out.
		/// </summary>
		private static Dictionary<int, string> ms_itemModelName = new Dictionary<int, string>();
		private static HashSet<int> ms_savedModel = new HashSet<int>();
		private static int ms_nextLinkKey = 1;

		/// <summary>
		/// 0 means no key has been assigned yet. build assigns one if create was never called.
		/// </summary>
		private int m_linkKey;
		/// <summary>
		/// -1 until setModel runs. finishLoad requires a value of 0 or more.
		/// </summary>
		private int m_modelType = -1;
		private string m_label = string.Empty;
		private EquipItemInfo[] m_equip;
		private bool m_async;
		private bool m_saveCache;
		private bool m_loading;
		private bool m_visible = true;
		private int m_action;
		private int m_loadFrame;
		private Matrix m_transform = new Matrix();
		private GameObject m_gameObject;

		// 型ごとのモデル情報を登録する (名前は描画リストに出す)
		public static void addItemModelHash(int modelType, wrap.String name, int naviokNum)
		{
			// A null name is stored as empty. Registering the same type again replaces its name.
			ms_itemModelName[modelType] = (name == null) ? string.Empty : name.ToString();
		}

		public void create()
		{
			// Tears down any old object and link first. Every create then takes a fresh key, so
			// keys are never reused.
			destroy();
			m_linkKey = ms_nextLinkKey++;
		}

		public void destroy()
		{
			UnityLink.getCommon().remove(m_linkKey);
			if (m_gameObject != null)
			{
				Object.Destroy(m_gameObject);
			}
			m_gameObject = null;
			// Clearing this cancels any pending async build.
			m_loading = false;
		}

		public void setAsync(bool async)
		{
			m_async = async;
		}

		// 読み込んだ型を覚えておき、同じ型は次から待たずに作る
		public void setSaveCache(bool saveCache)
		{
			m_saveCache = saveCache;
		}

		// 型・装備・名前を決めて作り直す. 非同期なら次のフレーム以降に出来上がる
		public void setModel(int modelType, EquipItemInfo[] equip, wrap.String label, float scale, float scaleY)
		{
			m_modelType = modelType;
			m_equip = equip;
			m_label = (label == null) ? string.Empty : label.ToString();
			m_loading = true;
			m_loadFrame = Time.frameCount;
			// Synchronous mode, or a type that is already cached, builds immediately. Otherwise
			// the build waits for finishLoad.
			if (!m_async || ms_savedModel.Contains(modelType))
			{
				build();
			}
		}

		private void build()
		{
			if (m_linkKey == 0)
			{
				m_linkKey = ms_nextLinkKey++;
			}
			if (m_gameObject != null)
			{
				// Rebuilding replaces the previous GameObject.
				Object.Destroy(m_gameObject);
			}
			m_gameObject = new GameObject(m_label);
			m_gameObject.AddComponent<ModelBehaviour>().m_param = new CharacterParam();
			UnityLink.getCommon().add(m_linkKey, new LinkModel(m_gameObject));
			if (m_saveCache)
			{
				// Types are only remembered when caching is on at build time. Because the set is
				// static, later instances also skip the wait for this type.
				ms_savedModel.Add(m_modelType);
			}
			m_loading = false;
		}

		// 非同期の読み込みは setModel の次のフレーム以降、proceed か isModelCreated で終わる
		private void finishLoad()
		{
			// The frame check makes sure at least one frame passes after setModel.
			if (m_loading && m_modelType >= 0 && Time.frameCount > m_loadFrame)
			{
				build();
			}
		}

		public bool isModelCreated()
		{
			finishLoad();
			return !m_loading && m_gameObject != null;
		}

		public bool isVisible()
		{
			return m_visible;
		}

		public void setVisible(bool visible)
		{
			m_visible = visible;
		}

		public int getLinkKey()
		{
			return m_linkKey;
		}

		// ワールド行列 (書き換えると次の draw から効く)
		public Matrix getTransform()
		{
			return m_transform;
		}

		public bool findWeaponType(int type)
		{
			if (m_equip != null)
			{
				foreach (EquipItemInfo equip in m_equip)
				{
					// Null entries are skipped.
					if (equip != null && equip.m_weaponType == type)
					{
						return true;
					}
				}
			}
			return false;
		}

		// 姿勢 0-5 を旗 form0, form1-form5 で選ぶ (先に立った旗が勝つ、どれも立たなければ今のまま)
		public void setActionForm(bool form0, bool flag1, bool form1, bool form2, bool form3, bool form4, bool form5, bool hasWeapon, bool flag8)
		{
			// Example: if form2 and form4 are both set, the pose is 2.
			int action = System.Array.IndexOf(new bool[] { form0, form1, form2, form3, form4, form5 }, true);
			if (action >= 0)
			{
				m_action = action;
			}
		}

		public int getAction()
		{
			return m_action;
		}

		// 時間を進める
		public void proceed(float frameSpeed, int speed, long nowMillis, bool update)
		{
			finishLoad();
		}

		// 出来上がって見えている間、型・姿勢・向き (Y 回転) を描画リストに書く
		public void draw()
		{
			if (!isModelCreated() || !m_visible)
			{
				return;
			}
			string name;
			ms_itemModelName.TryGetValue(m_modelType, out name);
			// Angle in degrees from matrix elements 2 and 10. For the identity matrix this is
			// Atan2(0, 1) = 0.
			float yaw = Mathf.Atan2(m_transform.m[2], m_transform.m[10]) * Mathf.Rad2Deg;
			bool noAmbient = m_gameObject.GetComponent<ModelBehaviour>().GetParam<CharacterParam>().disableAmbient;
			// The invariant culture keeps number formatting the same on every device. Example:
			// type 3, no name, pose 1, yaw 0 gives "type 3 motion 1 yaw 0".
			string text = string.Format(CultureInfo.InvariantCulture, "type {0}{1} motion {2} yaw {3:F0}{4}", m_modelType, string.IsNullOrEmpty(name) ? "" : " " + name, m_action, yaw, noAmbient ? " no ambient" : "");
			EngineHost.Record(new DrawCommand { kind = "model", name = m_label, text = text });
		}
	}
}
