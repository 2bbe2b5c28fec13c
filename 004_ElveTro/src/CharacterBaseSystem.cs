/*
 * Scene-wide registry that lets a Character find its CharacterBase. Registering and unregistering
 * do nothing when no instance exists, and duplicate registrations are skipped. GetBase returns the
 * first registered base whose CharacterId equals the character's ObjectId and that is active and
 * enabled. Bases switched off, for example by PartLevelControl.Prepare, are skipped, and null
 * comes back when none match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common.Generic;
using ElveTro.Gameplay.CharacterSystem;

public class CharacterBaseSystem : SingleObjectInScene<CharacterBaseSystem>
{
    [SerializeField]
    private LinkedList<CharacterBase> bases = new LinkedList<CharacterBase>();

    public static void RegisterBase(CharacterBase characterBase)
    {
        if(instance == null)
        {
            return;
        }

        if(!instance.bases.Contains(characterBase))
        {
            instance.bases.AddLast(characterBase);
        }
    }

    public static void UnregisterBase(CharacterBase characterBase)
    {
        if (instance == null)
        {
            return;
        }

        if (instance.bases.Contains(characterBase))
        {
            instance.bases.Remove(characterBase);
        }
    }

    public static CharacterBase GetBase(Character character)
    {
        if (instance == null)
        {
            return null;
        }

        return instance.bases.FirstOrDefault(x => x.CharacterId == character.ObjectId && x.isActiveAndEnabled);
    }
}
