using System;
using UnityEngine;

/// <summary>
/// storyText holds a localization key, not the shown text.
/// </summary>
[Serializable]
public class DialogueNode
{
    public string storyText;
    public string characterName;
}
