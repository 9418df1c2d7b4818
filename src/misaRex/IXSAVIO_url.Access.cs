/*
 * Appends the boot locale as the first query parameter to the numbered page URL.
 */
namespace misaRex
{
	using util;
	using String = wrap.String;

	public static partial class IXSAVIO_url
	{
		/// <summary>番号のページを言語付きで開く URL. 後ろに "&amp;名前=値" を足せる.</summary>
		public static String getAccess(int index)
		{
			return getUrl(index) + "?locale=" + BootOption.getLocale();
		}
	}
}
