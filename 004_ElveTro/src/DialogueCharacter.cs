/*
 * Serializable pairing of a character name with the sprite shown for that character.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogueCharacter
{
    public string characterName;
    public Sprite image;
}
