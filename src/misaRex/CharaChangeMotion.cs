namespace misaRex
{
	/// <summary>
	/// プレビューのキャラクターの姿勢 (待機モーション) を順に切り替える.
	/// </summary>
	public class CharaChangeMotion
	{
		// setActionForm で選べる姿勢の数
		private const int MOTION_NUM = 6;

		// dir が負なら前の姿勢、それ以外 (タップは 0) なら次の姿勢にする
		public void changeCharaMotion(elriRix.IXSAVIOPlayerCharacter model, int dir)
		{
			if (model == null)
			{
				return;
			}
			int motion = (model.getAction() + ((dir < 0) ? MOTION_NUM - 1 : 1)) % MOTION_NUM;
			model.setActionForm(motion == 0, false, motion == 1, motion == 2, motion == 3, motion == 4, motion == 5, model.findWeaponType(10), false);
		}
	}
}
