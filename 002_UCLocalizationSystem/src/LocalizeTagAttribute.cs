/*
 * Data-free PropertyAttribute marker that the Unity inspector can match to a property drawer.
 */
using UnityEngine;

public class LocalizeTagAttribute : PropertyAttribute
{
    public LocalizeTagAttribute() { }
}
