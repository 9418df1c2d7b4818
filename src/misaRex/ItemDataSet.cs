namespace misaRex
{
	public class ItemDataSet
	{
	}
}
