/*
 * Data-free property attribute that AttributeUsage limits to fields.
 */
using System;

namespace ElveTro.Common.Attributes
{
  [AttributeUsage(AttributeTargets.Field)]
  public class SortingLayerFieldAttribute : UnityEngine.PropertyAttribute
  {
    public SortingLayerFieldAttribute() { }
  }
}
