/*
 * An empty marker; when it is present, Character skips its firefighter skin swap and per-skin
 * flip.
 */
using UnityEngine;

namespace ElveTro.Gameplay.CharacterSystem
{
    public class FirefighterFarmTest : MonoBehaviour
    {

    }
}
