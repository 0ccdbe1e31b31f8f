// Stand-in for NGUI's widgets: UIWidget (size), UILabel (text, material), UISprite (sprite name) and UIButton (enabled state) keep their values; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
	public Material material;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}
