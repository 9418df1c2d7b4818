namespace misaRex
{
	public class SkillStatusSet
	{
	}
}
