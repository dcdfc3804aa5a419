/*
 * Applies saved sound and music volumes at start; unset preferences default to full volume.
 */
using UnityEngine;

public class InitializeVolumes : MonoBehaviour
{

	void Start()
	{
		AudioController.SetCategoryVolume("USER_SFX", PlayerPrefs.GetFloat("SoundVolume", 1f));
		AudioController.SetCategoryVolume("USER_MUSIC", PlayerPrefs.GetFloat("MusicVolume", 1f));
	}

}
