using UnityEngine;

namespace zalbeRo
{
	/// <summary>
	/// モデルの GameObject に付くコンポーネント. モデルの種類ごとのパラメータ (CharacterParam など) を持つ.
	/// </summary>
	public class ModelBehaviour : MonoBehaviour
	{
		public object m_param;

		// 型が違えば null
		public T GetParam<T>() where T : class
		{
			return m_param as T;
		}

		/// <summary>
		/// キャラクターの環境光を取るマップ. null ならマップの光を使わない.
		/// </summary>
		public static class CharaAmbient
		{
			public static GameObject ms_mapCollider;

			public static void SetMapCollider(GameObject mapCollider)
			{
				ms_mapCollider = mapCollider;
			}
		}
	}
}
