using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// The multiplayer main menu's view: its buttons only.
/// </summary>
public class MainWindowView : WindowView
{
}
}
