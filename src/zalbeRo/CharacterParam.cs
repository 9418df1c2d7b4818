namespace zalbeRo
{
	/// <summary>
	/// キャラクターモデルの描画パラメータ.
	/// </summary>
	public class CharacterParam
	{
		// true なら環境光を受けない (プレビュー用)
		public bool disableAmbient;
	}
}
