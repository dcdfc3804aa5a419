/*
 * On Start, loads the scene named by MasterSceneName at once, replacing the current scene.
 */
using UnityEngine;

public class DeviceCheck : MonoBehaviour
{
  static readonly string MasterSceneName = "Master";

	void Start ()
	{
    LoadMasterScene();
	}

  void LoadMasterScene()
  {
    Application.LoadLevel(MasterSceneName);
  }
}
