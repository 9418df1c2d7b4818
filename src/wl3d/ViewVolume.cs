namespace wl3d
{
	// 視錐台。型のみ: IElriRix.getViewVolume の戻り値、メンバーを呼ぶ箇所はまだ無い
	public class ViewVolume
	{
	}
}
