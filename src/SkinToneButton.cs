/*
 * Holds one skin tone choice and shows selection by fading its frame in or out; the frame object
 * itself stays active.
 */
using UnityEngine;

	public class SkinToneButton : MonoBehaviour 
	{
	

		public enum SkinTone
		{
			Light,
			Medium,
			Dark
		};

		public SkinTone skinTone;
		

		[SerializeField] private UISprite selectedFrame;
		private bool isSelected = false;

		public bool IsSelected
		{
			get { return isSelected; }
		}

		public void SetSelected(bool selected)
		{
			isSelected = selected;
			if (selected)
			{
				selectedFrame.alpha = 1f;
			}
			else
			{
				selectedFrame.alpha = 0f;
			}
		}
	}
