/*
 * Inspector property attribute that holds an array of entry strings, kept as passed and returned
 * by the getter-only Entries property.
 */
using UnityEngine;

namespace ElveTro.Common.Attributes
{
  public class AutoCompleteAttribute : PropertyAttribute
  {
    private string[] m_entries;

    public string[] Entries
    {
      get
      {
        return m_entries;
      }
    }

    public AutoCompleteAttribute(string[] entries)
    {
      m_entries = entries;
    }
  }
}
