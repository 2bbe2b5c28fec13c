/*
 * Container asset that holds the dialogue characters, the side the first speaker starts on, the
 * dialogue blocks and the blocks tied to map levels. Blocks is a public field so the sheet loader
 * can replace it wholesale. Init does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using SYROVIO.Container;

public class DialogueSettings : ScriptableObject, IContainerObject
{
    public List<DialogueCharacter> Characters
    {
        get
        {
            return this.characters;
        }
    }
    public CharacterPosition StartCharacterPosition
    {
        get
        {
            return this.startCharacterPosition;
        }
    }
    public void Init()
    {

    }
    [Header("Characters")]
    [SerializeField]
    private List<DialogueCharacter> characters;
    [SerializeField]
    private CharacterPosition startCharacterPosition;
    [Header("Blocks")]
    [SerializeField]
    public List<DialogueBlock> Blocks = new List<DialogueBlock>();
    [Header("Map Blocks")]
    [SerializeField]
    public List<DialogueMapBlock> MapBlocks = new List<DialogueMapBlock>();
}
