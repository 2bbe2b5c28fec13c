/*
 * Serializable dialogue block: an id plus the ordered nodes spoken in it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DialogueBlock
{
    public string id;
    public List<DialogueNode> nodes;
}
