// Stand-in for the dfGUI user-interface plugin: controls keep their size, place and visibility
// (nothing is drawn), labels their text, and a tapped control signals OnMouseDown and OnMouseUp to
// the scripts on its object, as dfGUI does.
using UnityEngine;

namespace dfScriptLite
{
    // dfGUI's scripting namespace, which two scripts import; none of its members are called.
    internal static class Namespace
    {
    }
}

public class dfMouseEventArgs
{
}

public class dfControl : MonoBehaviour
{
    public Vector2 Size;
    public Vector3 RelativePosition;
    public bool IsVisible = true;

    public float Height { get { return Size.y; } }

    public void AddControl(dfControl child)
    {
        child.transform.parent = transform;
    }

    // A press and release on this control: what the host's "tap" does.
    public void Tap()
    {
        dfMouseEventArgs args = new dfMouseEventArgs();
        gameObject.SendMessage("OnMouseDown", this, args);
        gameObject.SendMessage("OnMouseUp", this, args);
    }
}

public class dfPanel : dfControl
{
    public Color32 BackgroundColor = Color.white;
}

public class dfLabel : dfControl
{
    public string Text = string.Empty;
}

public class dfScrollPanel : dfControl
{
}

public class dfScrollbar : dfControl
{
}

public class dfSprite : dfControl
{
}
