/*
 * Resolves a skill ID through the shared GameDataSet's list of all skills.
 */
namespace misaRex
{
	// スキルをショートカットに置く窓. 窓が並べるのは覚えたスキル全部.
	public class CSkillShortCutWindow
	{
		public SkillDataSet getSkillDataSetFromSkillId(int skillId)
		{
			return ((GameDataSet)InstanceManager.getInstance().getInstance(INSTANCEID.GAMEDATASET)).getSkillDataSetFromAll(skillId);
		}
	}
}
