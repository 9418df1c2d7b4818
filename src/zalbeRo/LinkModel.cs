/*
 * Ties a model to its Unity GameObject, holds a shared default ambient color, and removes
 * particles attached under the model.
 */
using UnityEngine;

namespace zalbeRo
{
	/// <summary>
	/// モデルのリンク: モデルを表示する Unity の GameObject.
	/// </summary>
	public class LinkModel
	{
		// モデルが受ける環境光の既定値
		public static Color ms_defaultAmbientColor = Color.white;
		public GameObject gameObject;

		public LinkModel(GameObject obj)
		{
			gameObject = obj;
		}

		public static void setDefaultAmbientColor(Color color)
		{
			ms_defaultAmbientColor = color;
		}

		// モデルに付けたパーティクル (選択中の印など) を外して捨てる
		public void detachParticle()
		{
			if (gameObject == null) return;
			// Passing true includes inactive children. Particles on the model's own object stay.
			// The others are unparented first because Destroy only takes effect at the end of the
			// frame.
			foreach (ParticleSystem particle in gameObject.GetComponentsInChildren<ParticleSystem>(true))
			{
				if (particle.gameObject != gameObject)
				{
					particle.transform.parent = null;
					Object.Destroy(particle.gameObject);
				}
			}
		}
	}
}
