/*
 * Turns a sheet table into dialogue blocks, one per row, and works in the reading direction only.
 * The reverse Convert throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using SYROVIO.GoogleSheets;

public class DialogueDataConverter : IRowDataConverter<DialogueBlock>
{
    public IList<DialogueBlock> Convert(IList<IList<object>> table)
    {
        List<DialogueBlock> list = new List<DialogueBlock>();
        // Row 0 is skipped as a header. The first empty row, or the first row with an empty first
        // cell, ends the whole read, so any rows after it are dropped. Cells are cast to string,
        // so a non-string cell throws.
        for (int i = 1; i < table.Count; i++)
        {
            if (table[i].Count == 0 || string.IsNullOrEmpty((string)table[i][0]))
                break;
            DialogueBlock block = new DialogueBlock()
            {
                id = (string)table[i][0],
                nodes = new List<DialogueNode>()
            };
            // Each non-empty cell after the id names the speaker of one node. Its storyText is a
            // key built from the block id and the node index: in a block "intro", the cell at
            // index 2 gives "intro_node_1". An empty cell ends that row.
            for (int j = 1; j < table[i].Count; j++)
            {
                int nodeId = j - 1;
                if (string.IsNullOrEmpty((string)table[i][j]))
                    break;
                DialogueNode node = new DialogueNode()
                {
                    characterName = (string)table[i][j],
                    storyText = $"{block.id}_node_{nodeId}"
                };
                block.nodes.Add(node);
            }
            list.Add(block);
        }
        return list;
    }

    public IList<IList<object>> Convert(IList<DialogueBlock> data)
    {
        throw new NotSupportedException();
    }
}
