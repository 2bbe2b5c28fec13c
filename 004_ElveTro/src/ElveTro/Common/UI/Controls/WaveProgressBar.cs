/*
 * Sets a material's _Value float from a fill value between 0 and 1, mapped into the range Min to
 * Max. ExecuteInEditMode makes Start run in edit mode as well.
 */
using UnityEngine;

namespace ElveTro.Common.UI.Controls
{
    [ExecuteInEditMode]
    public class WaveProgressBar : UpdateBehaviour
    {
        [SerializeField] protected Material mat;

        [Range(0.0f,1.0f)]
        [SerializeField] protected float value;
        protected float _Value;
        [SerializeField] protected float Max = 1;
        [SerializeField] protected float Min = 0;
        /// <summary>
        /// The setter skips all work if the value has not changed. Otherwise it clamps the value to
        /// the range 0 to 1 and pushes it to the material.
        /// </summary>
        [SerializeField]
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
                    // Example with Min 0.2 and Max 0.8: a value of 0.5 gives 0.5, and 1 gives 0.8.
                    mat.SetFloat("_Value", _Value * (Max - Min) + Min);
                    // The serialized field stores the value as it was passed in, before clamping.
                    this.value = value;
                }
            }
        }

        void Start()
        {
            Value = value;
        }

        /// <summary>
        /// Each tick re-applies the serialized field, so an edit made in the inspector reaches the
        /// material.
        /// </summary>
        public override void OnUpdate(float deltaTime)
        {
            Value = value;
        }
    }
}
