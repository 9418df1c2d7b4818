namespace misaRex
{
	public class PlayerDataSet
	{
	}
}
