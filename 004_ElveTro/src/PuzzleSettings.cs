/*
 * Holds the ordered list of level names and gives each level's subpieces that level's position in
 * the list; Shake reorders the levels randomly and then resyncs so the indices follow the new
 * order.
 */
using System;
using System.Collections.Generic;
using SYROVIO.Container;
using UnityEngine;
using Random = UnityEngine.Random;

public class PuzzleSettings : ScriptableObject, IContainerObject
{
    public PuzzleSubpieceSettings subpieceDatas;
    
    public List<string> _levels = new List<string>();

    public void Shake () {
        _levels = ShuffleList(_levels);
        
        SyncSubpieces();
    }

    public void SyncSubpieces () {
        // Example: with _levels ["A", "B"], every subpiece whose levelName is "B" gets
        // completePieceIndex 1; subpieces of unlisted levels keep their value, and a level with no
        // subpieces logs an error naming it.
        for (int i = 0; i < _levels.Count; i++) {
            List<PuzzleSubpieceData> findSubpieces = new List<PuzzleSubpieceData>();
            
            findSubpieces = subpieceDatas._subpieces.FindAll(x => x.levelName == _levels[i]);

            if (findSubpieces.Count > 0) {
                foreach (var findSubpiece in findSubpieces) {
                    findSubpiece.completePieceIndex = i;
                }
            }
            else {
                Debug.LogError("Для " + _levels[i] + " не настроены кусочки пазлов в PuzzleSubpieceSettings");
            }
        }
    }

    /// <summary>
    /// In-place shuffle: integer Random.Range excludes its upper bound, so position i swaps with
    /// one of i..Count-1, and the same list is returned.
    /// </summary>
    List<T> ShuffleList<T>(List<T> listArg)
    {
        for (int i = 0; i < listArg.Count; i++)
        {
            T temp = listArg[i];
            int randomIndex = Random.Range(i, listArg.Count);
            listArg[i] = listArg[randomIndex];
            listArg[randomIndex] = temp;
        }

        return listArg;
    }
}
