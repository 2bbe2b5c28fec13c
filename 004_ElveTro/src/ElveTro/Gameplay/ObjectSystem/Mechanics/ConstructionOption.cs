/*
 * Plain data for one construction choice: its id, using time, resources taken and given, and its
 * radial menu entry.
 */
using ElveTro.Common.UI.Controls;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class ConstructionOption
    {
        public string id;
        public float usingTime;
        public ObjectResources takeResources;
        public ObjectResources giveResources;
        public RadialMenuItemData itemData;
    }
}
