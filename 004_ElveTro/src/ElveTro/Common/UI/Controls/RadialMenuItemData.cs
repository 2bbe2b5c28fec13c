/*
 * Describes one radial menu button: its icon name, its interactability check and the pointer
 * callbacks that RadialMenuButton invokes.
 */
using System;

namespace ElveTro.Common.UI.Controls
{
    [Serializable]
    public class RadialMenuItemData
    {
        public string specialKey;
        public string iconName;
        public Func<bool> checkInteractable;
        public Action<bool> onDown;
        public Action<bool> onEnter;
        public Action onExit;
    }
}
