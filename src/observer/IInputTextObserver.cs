namespace observer
{
	/// <summary>
	/// 文字入力を頼む側. TextInputManager が毎フレーム checkInputText で頼みを聞き, 入力が終わると resultInputText で返す.
	/// </summary>
	public interface IInputTextObserver
	{
		// 頼みがあれば imeParam に入れて true
		bool checkInputText(util.ImeParam imeParam);
		// result: 決定 (false は取り消し). id, param は頼んだ時の値
		void resultInputText(bool result, int id, int param, wrap.String text);
	}
}
