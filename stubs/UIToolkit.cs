// Stand-in for the 2D sprite UI toolkit that the scripts' unused CreateUI paths name. Called
// members only; each keeps the values it is given. No sprite is drawn and no touch arrives.
using UnityEngine;

public class UIToolkit : MonoBehaviour { }

public delegate void UIButtonTouchEvent(UIButton sender);

public class UISprite
{
	public float width, height;
	public Vector2 position;
	public bool hidden;
	public string file;

	public void setSize(float w, float h) { width = w; height = h; }
	public void positionFromTopLeft(float top, float left) { position = new Vector2(left * Screen.width, top * Screen.height); }
	public void positionFromTopRight(float top, float right) { position = new Vector2(Screen.width * (1 - right) - width, top * Screen.height); }
	public void positionFromBottomLeft(float bottom, float left) { position = new Vector2(left * Screen.width, Screen.height * (1 - bottom) - height); }
	public void positionFromBottomRight(float bottom, float right) { position = new Vector2(Screen.width * (1 - right) - width, Screen.height * (1 - bottom) - height); }
	public void positionCenter() { positionCenterX(); positionCenterY(); }
	public void positionCenterX() { position.x = (Screen.width - width) / 2; }
	public void positionCenterY() { position.y = (Screen.height - height) / 2; }
	public void pixelsFromTopLeft(int top, int left) { position = new Vector2(left, top); }
}

public class UIButton : UISprite
{
	public bool disabled;
	public AudioClip touchDownSound;
	public event UIButtonTouchEvent onTouchDown;
	public event UIButtonTouchEvent onTouchUpInside;

	public static UIButton create(string filename, string highlightedFilename, int xPos, int yPos) { return create(null, filename, highlightedFilename, xPos, yPos); }
	/// <summary>
	/// Only the file name and position are kept: the manager and the highlighted file are ignored,
	/// and no touch event is ever raised here, unlike UIToolkit, which builds the button from the
	/// manager's atlas and shows the highlighted frame while it is touched.
	/// </summary>
	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos)
	{
		return new UIButton { file = filename, position = new Vector2(xPos, yPos) };
	}
}

public class UIStateButton : UIButton
{
	public int state;
	public string[] files;
	public static UIStateButton create(string[] filenames, string[] highlightedFilenames, int xPos, int yPos)
	{
		return new UIStateButton { files = filenames, file = filenames[0], position = new Vector2(xPos, yPos) };
	}
}

public class UITexture : UISprite
{
	public static UITexture create(string filename, int xPos, int yPos) { return new UITexture { file = filename, position = new Vector2(xPos, yPos) }; }
}

public class UIHorizontalLayout : UISprite
{
	public int spacing;
	public System.Collections.Generic.List<UISprite> children = new System.Collections.Generic.List<UISprite>();
	public UIHorizontalLayout(int spacing) { this.spacing = spacing; }
	public void addChild(UISprite child) { children.Add(child); }
}

public class UITextInstance
{
	public string text;
	public Vector2 position;
	public float scale;
	public int depth;
	public Color color;
}

public class UIText
{
	public UIToolkit manager;
	public string fontName, textureName;
	public UIText(UIToolkit manager, string fontName, string textureName) { this.manager = manager; this.fontName = fontName; this.textureName = textureName; }
	public UITextInstance addTextInstance(string text, int xPos, int yPos, float scale, int depth, Color color)
	{
		return new UITextInstance { text = text, position = new Vector2(xPos, yPos), scale = scale, depth = depth, color = color };
	}
}
