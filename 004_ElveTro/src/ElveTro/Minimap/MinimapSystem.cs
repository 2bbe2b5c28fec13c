/*
 * Declares no members; all its behaviour comes from SingleObjectInScene, parameterised with
 * MinimapSystem itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using SYROVIO.Container;
using ElveTro.Comics;
using ElveTro.Common;
using ElveTro.Common.Generic;
using ElveTro.Common.UI;
using ElveTro.Gameplay;
using ElveTro.Gameplay.Indicators;

namespace ElveTro.Minimap
{
    public class MinimapSystem : SingleObjectInScene<MinimapSystem>
    {
        
    }
}
