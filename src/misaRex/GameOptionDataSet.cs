/*
 * Mirrors device-local options between PlayerPrefs and fields. The constructor loads every key
 * under one prefix, falling back to a default for each. Getters and setters touch only the fields,
 * and save writes them all back before flushing, so a setter's change is not persisted until save
 * runs. Booleans are stored as int 1/0 through getBool and setBool, the timestamp as a decimal
 * string, and the last server as a string wrapped in wrap.String.
 */
namespace misaRex
{
	using UnityEngine;
	using String = wrap.String;

	/// <summary>
	/// 端末に保存する設定. 値は作った時に PlayerPrefs から読み, save() でまとめて書く.
	/// </summary>
	public class GameOptionDataSet
	{
		/// <summary>
		/// Every key is this prefix plus a field name, e.g. "option.seEnable"; load and save must
		/// spell each key identically or a saved value is never read back.
		/// </summary>
		private const string PREFIX = "option.";
		private float m_bgmVolume;
		private bool m_seEnable;
		private bool m_enableBgm;
		private bool m_enablePlayed;
		private bool m_challengeMap;
		private bool m_connectionType;
		private long m_httpChangeTime;
		private int m_gameServerSelectType;
		private String m_lastServerSelected;
		private bool m_thumbnail;

		public GameOptionDataSet()
		{
			// Defaults apply only when a key is absent. A first run gets volume 1 with sound
			// effects, BGM and thumbnails on, and the remaining flags off.
			m_bgmVolume = PlayerPrefs.GetFloat(PREFIX + "bgmVolume", 1f);
			m_seEnable = getBool("seEnable", true);
			m_enableBgm = getBool("enableBgm", true);
			m_enablePlayed = getBool("enablePlayed", false);
			m_challengeMap = getBool("challengeMap", false);
			m_connectionType = getBool("connectionType", false);
			// PlayerPrefs has no long type, so the time is kept as a string; if it fails to parse,
			// TryParse leaves the field at 0.
			long.TryParse(PlayerPrefs.GetString(PREFIX + "httpChangeTime", "0"), out m_httpChangeTime);
			m_gameServerSelectType = PlayerPrefs.GetInt(PREFIX + "gameServerSelectType", GameDataSet.SERVER_SELECT_TYPE_NONE);
			// A missing key gives an empty String.
			m_lastServerSelected = new String(PlayerPrefs.GetString(PREFIX + "lastServerSelected", ""));
			m_thumbnail = getBool("thumbnail", true);
		}

		private static bool getBool(string key, bool def)
		{
			// Any stored non-zero int reads as true, e.g. 2 gives true; def is used only when the
			// key is missing.
			return PlayerPrefs.GetInt(PREFIX + key, def ? 1 : 0) != 0;
		}

		private static void setBool(string key, bool value)
		{
			PlayerPrefs.SetInt(PREFIX + key, value ? 1 : 0);
		}

		public void save()
		{
			PlayerPrefs.SetFloat(PREFIX + "bgmVolume", m_bgmVolume);
			setBool("seEnable", m_seEnable);
			setBool("enableBgm", m_enableBgm);
			setBool("enablePlayed", m_enablePlayed);
			setBool("challengeMap", m_challengeMap);
			setBool("connectionType", m_connectionType);
			PlayerPrefs.SetString(PREFIX + "httpChangeTime", m_httpChangeTime.ToString());
			PlayerPrefs.SetInt(PREFIX + "gameServerSelectType", m_gameServerSelectType);
			PlayerPrefs.SetString(PREFIX + "lastServerSelected", m_lastServerSelected.ToString());
			setBool("thumbnail", m_thumbnail);
			// Writes the modified prefs to disk now instead of leaving it to application exit.
			PlayerPrefs.Save();
		}

		/// <summary>0 から 1.</summary>
		public float getBgmVolume() { return m_bgmVolume; }
		public bool isSeEnable() { return m_seEnable; }
		public bool isEnableBgm() { return m_enableBgm; }
		public void setEnableBgm(bool enable) { m_enableBgm = enable; }
		public bool isEnablePlayed() { return m_enablePlayed; }
		public void setEnablePlayed(bool played) { m_enablePlayed = played; }
		public bool isChallengeMap() { return m_challengeMap; }
		public void setChallengeMap(bool challengeMap) { m_challengeMap = challengeMap; }
		/// <summary>true は HTTP, false は TCP.</summary>
		public bool isConnectionType() { return m_connectionType; }
		public void setConnectionType(bool http) { m_connectionType = http; }
		/// <summary>HTTP へ切り替える時刻 (ms). 0 は無し.</summary>
		public long isHttpChangeTime() { return m_httpChangeTime; }
		public void setHttpChangeTime(long time) { m_httpChangeTime = time; }
		public int getGameServerSelectType() { return m_gameServerSelectType; }
		public void setGameServerSelectType(byte type) { m_gameServerSelectType = type; }
		public String getLastServerSeleted() { return m_lastServerSelected; }
		public void setLastServerSelected(String serverId) { m_lastServerSelected = new String(serverId); }
		public bool isThumbnail() { return m_thumbnail; }
	}
}
