/*
 * Holds a raw skill number next to a normalised value shown on a slider; Value reads and writes
 * the slider directly.
 */
using UnityEngine;

	public class SkillValue : MonoBehaviour 
	{
        public float Raw { get; set; }
        [SerializeField]
        private UISlider skillSlider;

        private void Start()
        {
            // Replaces the serialized reference with the first UISlider on this object or its
            // children.
            skillSlider = base.GetComponentInChildren<UISlider>();
        }

        public float Value
        {
            set
            {
                skillSlider.sliderValue = value;
            }

            get
            {
                return skillSlider.sliderValue;
            }
        }
    }
