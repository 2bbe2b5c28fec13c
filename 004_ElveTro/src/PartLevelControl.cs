/*
 * Disables or re-enables the CharacterBase components under this part, and disabled bases drop out
 * of CharacterBaseSystem.GetBase. The searches do not include inactive objects, so bases on
 * inactive objects are left as they are.
 */
using UnityEngine;
using ElveTro.Gameplay.CharacterSystem;

public class PartLevelControl : MonoBehaviour
{
    public void Prepare()
    {
        foreach (CharacterBase character in GetComponentsInChildren<CharacterBase>())
        {
            character.enabled = false;
        }
    }

    public void PrepareForStart()
    {
        foreach (CharacterBase character in GetComponentsInChildren<CharacterBase>())
        {
            character.enabled = true;
        }
    }
}
