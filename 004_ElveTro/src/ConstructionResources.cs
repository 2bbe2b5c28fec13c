/*
 * Stores a spent-resources dictionary and an ObjectControl reference on a GameObject, with no
 * logic of its own.
 */
using UnityEngine;
using ElveTro.Common.Attributes;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ResourceSystem;

public class ConstructionResources : MonoBehaviour
{
  public ObjectResources spentResources = new ObjectResources();
  public ObjectControl lastChildObject;
}
