/*
 * An empty map component with no members; it only marks its object as a UI controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ElveTro.UI;
using UnityEngine.UI;
using ElveTro.Level.Settings;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Puzzle;

namespace ElveTro.UI
{
    public class MapCELevelsController : MonoBehaviour, IUIController
    {
    }
}
