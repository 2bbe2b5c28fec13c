/*
 * Serializable pair of a string key and an integer count.
 */
using UnityEngine;

[System.Serializable]
public class CountData
{
    [Header("Ключ")] public string key;
    [Header("Количество")] public int count;
}
