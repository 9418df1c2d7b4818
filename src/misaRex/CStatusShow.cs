/*
 * Holds a status object and a character ID; Clear empties both, with -1 meaning no character.
 */
namespace misaRex
{
	// 着せ替え・情報の表示に使うキャラの状態 (自キャラなら MyStatus の写し).
	public class CStatusShow
	{
		private MyStatus m_status;
		private int m_characterId = -1;

		public void Clear()
		{
			m_status = null;
			m_characterId = -1;
		}

		public void SetStatus(MyStatus status) { m_status = status; }
		public void SetCharacterID(int characterId) { m_characterId = characterId; }
	}
}
