// Stands in for the outside resolution-manager component that the game's scene carries. That
// component is not part of the game's source and can't be had, so this small working replacement
// takes its place: its static Instance is set when the component wakes (Awake), and
// ToggleFullscreen() flips between full screen and window (src/LMUI.cs, src/tse_ConsoleMgr.cs).
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
    public static ResolutionManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void ToggleFullscreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }
}
