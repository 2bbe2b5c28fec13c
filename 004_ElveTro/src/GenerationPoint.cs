/*
 * Empty marker component with no data or behaviour; it only tags a GameObject.
 */
using UnityEngine;
using ElveTro.Common.Attributes;
using ElveTro.Gameplay.ObjectSystem;

public class GenerationPoint : MonoBehaviour
{
}
