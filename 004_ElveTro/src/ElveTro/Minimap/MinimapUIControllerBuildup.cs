/*
 * Empty MonoBehaviour that only marks itself as an IUIController and declares no fields or
 * behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Gameplay.Indicators;
using SYROVIO.Container;

namespace ElveTro.Minimap
{
    public class MinimapUIControllerBuildup : MonoBehaviour, IUIController
    {
    }
}
