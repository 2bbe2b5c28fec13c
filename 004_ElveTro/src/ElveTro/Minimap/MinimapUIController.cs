/*
 * Empty MonoBehaviour marked as an IUIController, with no members.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;
using ElveTro.Common.Profile;

namespace ElveTro.Minimap
{
    public class MinimapUIController : MonoBehaviour, IUIController
    {

    }
}
