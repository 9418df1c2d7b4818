namespace misaRex
{
	public class SkillDataSet
	{
	}
}
