// Stand-in for the Daikon Forge GUI controls that src/ uses (global namespace). A renderer: it holds the
// controls' state and draws nothing.
using UnityEngine;

public class dfControl : MonoBehaviour
{
	static int s_topZOrder;

	public bool IsVisible = true;
	public bool IsEnabled = true;
	public Vector3 Position;
	public Vector3 RelativePosition;
	public float Width, Height;
	public float Opacity = 1f;
	public int ZOrder;

	public void BringToFront() { ZOrder = ++s_topZOrder; }

	/// <summary>The GUI manager on this control's object or the nearest one above it.</summary>
	public dfGUIManager GetManager()
	{
		dfGUIManager manager = null;
		for (Transform t = transform; manager == null && t != null; t = t.parent)
			manager = t.GetComponent<dfGUIManager>();
		return manager;
	}

	public virtual void Update() {}
}

public class dfLabel : dfControl
{
	public string Text;
	public Color Color, OutlineColor, ShadowColor, BottomColor;
}

public class dfGUIManager : MonoBehaviour
{
	public int FixedHeight = 600;
	public bool PixelPerfectMode;

	/// <summary>Screen pixels (y up) to GUI units (y down), scaled by FixedHeight over the screen height unless pixel perfect.</summary>
	public Vector2 ScreenToGui(Vector2 position)
	{
		int screenHeight = Camera.main.pixelHeight;
		position.y = screenHeight - position.y;
		if (PixelPerfectMode)
			return position;
		float scale = (float)FixedHeight / screenHeight;
		return new Vector2(position.x * scale, position.y * scale);
	}
}

public class dfTweenVector3 : MonoBehaviour
{
	public Vector3 EndValue;
}
