namespace miveVan
{
	/// <summary>
	/// ダウンロードしたリソース 1 つ. 参照名ごとに数え、誰も参照しなくなったら中身を片付ける.
	/// </summary>
	public interface IDownloadResource
	{
		// リソース ID (ResourceIdDataSet.getId と同じ)
		wrap.String downloadID { get; }
		byte[] getbyte { get; }
		bool isAssetBundle { get; }
		UnityEngine.AssetBundle assetBundle { get; }
		// 画像なら読んだテクスチャ, それ以外は null
		UnityEngine.Texture texture { get; }
		void incRefCounter(string refName);
		void decRefCounter(string refName);
	}
}
