/*
 * Tracks the greeting screen shown while entering a zone. initTask starts it and clears the timer
 * and the background, and proceed adds Unity frame time only while it is started. settingBG loads
 * the destination's map image, after which isDraw is true, and deleteObject disposes the image and
 * stops the task.
 */
namespace misaRex
{
	using UnityEngine;

	/// <summary>
	/// ゾーンへ入る間の挨拶画面の仕事. initTask で始め, settingBG で行き先ゾーンの背景を読むと描く側になる.
	/// </summary>
	public class CAutoGreeting
	{
		// 背景の無い (0 以下の) ゾーンは始まりの町の背景
		private const int DEFAULT_BG_ZONE = 2001;
		private int m_task = -1;
		private float m_time;
		private drawLib.ImageHolder m_bg;

		/// <summary>背景画像を引くゾーン ID.</summary>
		public static int convertZoneId(int zoneId)
		{
			// Zone 0 or -5 gives 2001, while zone 3005 stays 3005.
			return (zoneId > 0) ? zoneId : DEFAULT_BG_ZONE;
		}

		public void initTask(int task)
		{
			m_task = task;
			m_time = 0f;
			m_bg = null;
		}

		public bool isStarted() { return m_task >= 0; }
		public bool isDraw() { return isStarted() && m_bg != null; }

		public void proceed()
		{
			if (isStarted()) m_time += Time.deltaTime;
		}

		/// <summary>行き先 (GameDataSet.m_toZoneImageId) の背景を読む.</summary>
		public void settingBG()
		{
			GameDataSet gds = (GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET);
			m_bg = new drawLib.ImageHolder();
			m_bg.loadImage(new wrap.String("map2D/map_" + convertZoneId(gds.m_toZoneImageId) + ".png"));
		}

		public void deleteObject()
		{
			m_task = -1;
			if (m_bg != null) m_bg.dispose();
			m_bg = null;
		}
	}
}
