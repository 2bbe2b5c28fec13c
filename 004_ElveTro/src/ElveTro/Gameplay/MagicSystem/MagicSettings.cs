/*
 * Dictionary of MagicData bound to the Magic tab of the Gameplay sheet; each item has Init run
 * through OnItemInit, which parses its Parameters.
 */
using UnityEngine;
using ElveTro.Common.Json;
using SYROVIO.Container;
using SYROVIO.GoogleSheets;

namespace ElveTro.Gameplay.MagicSystem
{
    [GoogleSheet("Gameplay", "Magic")]
    public class MagicSettings : ContainerHashDictionary<MagicData>
    {
        protected override void OnItemInit(MagicData item)
        {
            item.Init();
        }
    }
}
