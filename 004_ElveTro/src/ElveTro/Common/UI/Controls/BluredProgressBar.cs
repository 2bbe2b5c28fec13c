/*
 * Drives a shader progress bar, also in edit mode. Value is clamped to 0..1 and written to the
 * material's _Progress float, but only when the incoming value differs from the stored one.
 */
using UnityEngine;

namespace ElveTro.Common.UI.Controls
{
   [ExecuteInEditMode]
   public class BluredProgressBar : MonoBehaviour
   {
      [SerializeField]
      private Material mat;
      private float _Value;

      public float Value
      {
         get { return _Value; }
         set
         {
            if (_Value != value)
            {
               _Value = value;
               if (_Value > 1) _Value = 1;
               if (_Value < 0) _Value = 0;
               mat.SetFloat("_Progress", _Value);
            }
         }
      }
   }
}
