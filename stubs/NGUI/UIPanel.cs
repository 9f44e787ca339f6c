// Stand-in for the NGUI widget library: the panel that draws its widgets, and the root that fixes the virtual screen size.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    // Rebuilds the panel's draw calls; nothing is drawn here, so there is nothing to rebuild.
    public void Refresh()
    {
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 720;
    public int manualHeight = 1280;
}
