/*
 * Loads the scene named in m_sceneName when this object receives an OnClick message.
 */
using UnityEngine;

namespace BattingPrototype {
public class ChangeScene : MonoBehaviour {

	public string m_sceneName;

	void OnClick() {
		Application.LoadLevel(m_sceneName);
	}
}

}
