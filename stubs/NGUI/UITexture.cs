// Small replacement for the NGUI library, written for this project: a widget showing a whole texture (or the part given by uvRect).
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	internal override DrawCommand Describe()
	{
		return mTexture == null ? null : new DrawCommand { kind = "image", name = mTexture.name };
	}
}
