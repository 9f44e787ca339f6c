// Stand-in for the NGUI widget library: the widget base (colour, alpha, size, edge anchor offsets) and its sprite, label and texture kinds.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    private Color _color = Color.white;
    private int _width = 100;
    private int _height = 100;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public float alpha
    {
        get { return _color.a; }
        set { _color.a = Mathf.Clamp01(value); }
    }

    public int width
    {
        get { return _width; }
        set { _width = Mathf.Max(0, value); }
    }

    public int height
    {
        get { return _height; }
        set { _height = Mathf.Max(0, value); }
    }

    /// <summary>
    /// Does nothing here. In NGUI it re-resolves the anchor targets, so changed offsets take
    /// effect.
    /// </summary>
    public void ResetAnchors()
    {
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    private string _text = string.Empty;

    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }
}

public class UITexture : UIWidget
{
    private Material _material;

    public Texture mainTexture;

    public Material material
    {
        get
        {
            if (_material == null)
            {
                _material = new Material(Shader.Find("Unlit/Transparent Colored"));
            }
            return _material;
        }
    }
}
