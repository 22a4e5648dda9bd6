using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static registry of desktop icons and windows.
/// </summary>
public class GUIController : MonoBehaviour
{
    private static GUIController Instance;

    /// <summary>
    /// Static lists persist across scene loads and are never cleared here.
    /// </summary>
    public static List<IconBehavior> AllIcons = new List<IconBehavior>();
    public static List<WindowBehavior> AllWindows = new List<WindowBehavior>();
    public IconBehavior activeIcon;

    public static void Register(IconBehavior icon)
    {
        AllIcons.Add(icon);
    }

    public static void Register(WindowBehavior window)
    {
        AllWindows.Add(window);
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
