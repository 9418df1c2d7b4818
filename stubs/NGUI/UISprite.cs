// Small replacement for the NGUI library, written for this project: a widget showing a sprite of an atlas, known by its name.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	internal override DrawCommand Describe()
	{
		return string.IsNullOrEmpty(mSpriteName) ? null : new DrawCommand { kind = "image", name = mSpriteName };
	}
}
