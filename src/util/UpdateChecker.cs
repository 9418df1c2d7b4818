/*
 * Compares the version saved in PlayerPrefs with AppInfo.appVersion. The first run reads "" and so
 * counts as updated, and the version is stored only when it differs.
 */
namespace util
{
	using UnityEngine;

	/// <summary>
	/// アプリの版が前に起動した時から変わったかを調べ, 今の版を覚える.
	/// </summary>
	public class UpdateChecker
	{
		private const string KEY = "app.lastVersion";
		public readonly bool m_updated;

		public UpdateChecker()
		{
			string last = PlayerPrefs.GetString(KEY, "");
			m_updated = last != AppInfo.appVersion;
			if (m_updated)
			{
				PlayerPrefs.SetString(KEY, AppInfo.appVersion);
				PlayerPrefs.Save();
				wl3d.Utilwl3d.log(2, "UpdateChecker: " + last + " -> " + AppInfo.appVersion);
			}
		}
	}
}
