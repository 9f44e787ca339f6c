// Stand-in for the NGUI widget library: the widget base (colour, alpha, size, edge anchors) and its sprite, label and texture kinds.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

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

    // Places the edges anchored to a target: edge = target's edge at 'relative' (0 = left/bottom, 1 = right/top) + 'absolute'.
    public void ResetAnchors()
    {
        Vector3 position = transform.localPosition;
        if (leftAnchor.target != null && rightAnchor.target != null)
        {
            float left = Edge(leftAnchor, true);
            float right = Edge(rightAnchor, true);
            width = Mathf.RoundToInt(right - left);
            position.x = (left + right) * 0.5f;
        }
        if (bottomAnchor.target != null && topAnchor.target != null)
        {
            float bottom = Edge(bottomAnchor, false);
            float top = Edge(topAnchor, false);
            height = Mathf.RoundToInt(top - bottom);
            position.y = (bottom + top) * 0.5f;
        }
        transform.localPosition = position;
    }

    private static float Edge(AnchorPoint anchor, bool horizontal)
    {
        UIWidget widget = anchor.target.GetComponent<UIWidget>();
        float size;
        float centre;
        if (widget != null)
        {
            size = horizontal ? widget.width : widget.height;
            centre = horizontal ? anchor.target.localPosition.x : anchor.target.localPosition.y;
        }
        else
        {
            UIRoot root = anchor.target.GetComponentInParent<UIRoot>();
            size = horizontal ? (root != null ? root.manualWidth : Screen.width) : (root != null ? root.manualHeight : Screen.height);
            centre = 0f;
        }
        return centre - size * 0.5f + size * anchor.relative + anchor.absolute;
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
        set { _material = value; }
    }
}
