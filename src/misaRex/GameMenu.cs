namespace misaRex
{
	public class GameMenu
	{
	}
}
