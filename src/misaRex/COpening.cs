/*
 * Tracks which character IDs have already seen the opening, kept in PlayerPrefs as a comma-joined
 * list, and runs a timed opening. play marks the selected character as seen and saves at once, so
 * the opening is not offered again even if it is cut short. proceed must be called each frame to
 * move the timer forward. The key check ends playback early and sets the skip flag, which play and
 * cleanup clear.
 */
namespace misaRex
{
	using System.Collections.Generic;
	using UnityEngine;
	using util;
	using String = wrap.String;

	/// <summary>
	/// 新しいキャラの初回のオープニング. 見たキャラの ID は端末に保存する.
	/// play で始まり OPENING_TIME 秒で終わる. ソフトキー 1 か決定で飛ばせる.
	/// </summary>
	public class COpening
	{
		private const string SAVE_KEY = "opening.played";
		private const float OPENING_TIME = 10f;
		private List<int> m_played = new List<int>();
		private String m_name;
		private bool m_playing;
		private bool m_skip;
		private float m_time;
		private int m_resourceLeft;

		public void cleanup()
		{
			m_playing = false;
			m_skip = false;
			m_time = 0f;
			m_resourceLeft = 0;
		}

		public void loadCharacterIds()
		{
			m_played.Clear();
			// Entries that do not parse as integers are dropped, including the single empty entry
			// from a missing key. For example, "3,,7" gives [3, 7].
			foreach (string s in PlayerPrefs.GetString(SAVE_KEY, "").Split(','))
			{
				int id;
				if (int.TryParse(s, out id)) m_played.Add(id);
			}
		}

		public void saveCharacterIds()
		{
			PlayerPrefs.SetString(SAVE_KEY, string.Join(",", m_played));
			PlayerPrefs.Save();
		}

		/// <summary>まだオープニングを見ていないキャラなら出す.</summary>
		public bool isOpeningEnable(int characterId) { return characterId > 0 && !isOpeningPlayedCharacter(characterId); }
		public bool isOpeningPlayedCharacter(int characterId) { return m_played.Contains(characterId); }

		public void setOpeningPlayedCharacter(int characterId)
		{
			if (!m_played.Contains(characterId)) m_played.Add(characterId);
		}

		public void setName(String name) { m_name = name; }

		/// <summary>選んだキャラ (GameDataSet.m_selectMyCharId) で再生を始め, 見たことにする.</summary>
		public void play()
		{
			GameDataSet gds = (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
			m_playing = true;
			m_skip = false;
			m_time = 0f;
			setOpeningPlayedCharacter(gds.m_selectMyCharId);
			saveCharacterIds();
			wl3d.Utilwl3d.log(2, "COpening.play: " + m_name);
		}

		/// <summary>オープニングに要る物を頼む (この版の素材は画面の文字だけなので無い).</summary>
		public void startResourceGet() { m_resourceLeft = 0; }
		public bool isResourceDownloading() { return m_resourceLeft > 0; }
		public bool isPlaying() { return m_playing; }
		public bool isSkipOpening() { return m_skip; }

		public void proceed()
		{
			m_time += Time.deltaTime;
			// Time.deltaTime is in seconds, so at 60 frames per second about 600 calls pass before
			// playback stops.
			if (m_time >= OPENING_TIME) m_playing = false;
		}

		public void checkUserSkipOpening_Soft1OrSelect(MultiKeyInput key)
		{
			if (m_playing && (key.oneCheckKey(InputManager.KeyCode.SOFT1) || key.oneCheckKey(InputManager.KeyCode.SELECT)))
			{
				m_skip = true;
				m_playing = false;
			}
		}
	}
}
