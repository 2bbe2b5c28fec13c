using System;
using UnityEngine;

/// <summary>
/// Описание блока диалогов определенного на карте уровня
/// </summary>
[Serializable]
public class DialogueMapBlock
{
    /// <summary>
    /// Уровень на карте, где отображается диалог
    /// </summary>
    public string levelKey;
    /// <summary>
    /// Id блока диалогов
    /// </summary>
    public string blockId;
}
