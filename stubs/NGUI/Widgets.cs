// Stand-in for the NGUI library's widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UIAtlas), written for this project: they keep their state and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [field: SerializeField] public Color color { get; set; } = Color.white;
    public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
    [field: SerializeField] public Pivot pivot { get; set; } = Pivot.Center;
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    [SerializeField] string _text = "";
    public string text { get { return _text; } set { _text = value ?? ""; } }
    [field: SerializeField] public Effect effectStyle { get; set; } = Effect.None;
    [field: SerializeField] public Vector2 effectDistance { get; set; } = Vector2.one;
    [field: SerializeField] public Color effectColor { get; set; } = Color.black;
}

public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public string name = "";
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
    }

    public List<Sprite> spriteList = new List<Sprite>();
    [field: SerializeField] public Texture texture { get; set; }
    public Sprite GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UISprite : UIWidget
{
    [field: SerializeField] public UIAtlas atlas { get; set; }
    [field: SerializeField] public string spriteName { get; set; }
    /// <summary>The atlas entry named by spriteName, or null.</summary>
    public UIAtlas.Sprite GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }
}

/// <summary>
/// This stub adds nothing to UISprite, whereas NGUI's UISlicedSprite draws its sprite in nine
/// slices with fixed borders.
/// </summary>
public class UISlicedSprite : UISprite { }
