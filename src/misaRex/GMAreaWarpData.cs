namespace misaRex
{
	public class GMAreaWarpData
	{
	}
}
