namespace observer
{
	// 戦闘の演出 (スキルを使った等) を受ける側.
	public interface IBattleEffectObserver
	{
		// 自キャラがスキル skillId を使った (SV_USEDSKILLINFO_NOTIFY)
		void onUseSkill(int skillId);
	}
}
