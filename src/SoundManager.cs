/// <summary>
/// 音の全体設定. BGM の目標音量と、そこまでの時間 (秒) を持つ.
/// </summary>
public class SoundManager
{
	// 常に読んでおく効果音のリソース ID (音の表 FL000003 の名前)
	public static readonly string[] CommonSounds = { "SD000001", "SD000002", "SD000003" };

	private static SoundManager ms_instance = new SoundManager();
	private float m_bgmVolume = 1f;
	private float m_bgmFadeTime;

	public static SoundManager GetInstance()
	{
		return ms_instance;
	}

	public void SetBgmVolume(float volume, float fadeTime)
	{
		m_bgmVolume = volume;
		m_bgmFadeTime = fadeTime;
	}
}
