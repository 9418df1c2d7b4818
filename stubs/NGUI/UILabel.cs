// Small replacement for the NGUI library, written for this project: a text widget; colour codes such as [ff0000] and [-] are kept in the text and left out when drawn.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	static readonly Regex s_codes = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[biusc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public static string StripCodes(string s) { return s_codes.Replace(s ?? "", ""); }

	internal override DrawCommand Describe()
	{
		string shown = StripCodes(mText);
		return shown.Length == 0 ? null : new DrawCommand { kind = "text", name = name, text = shown };
	}
}
