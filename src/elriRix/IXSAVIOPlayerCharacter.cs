namespace elriRix
{
	public class IXSAVIOPlayerCharacter
	{
	}
}
