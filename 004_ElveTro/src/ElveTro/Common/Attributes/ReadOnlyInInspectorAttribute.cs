/*
 * Marker property attribute with no data or behaviour of its own.
 */
using UnityEngine;

namespace ElveTro.Common.Attributes
{
  public class ReadOnlyInInspectorAttribute : PropertyAttribute
  {
    public ReadOnlyInInspectorAttribute() { }
  }
}
