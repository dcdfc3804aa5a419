/*
 * Keeps its game object alive across scene loads whenever it is enabled.
 */
using UnityEngine;

public class PersistentObject : MonoBehaviour 
{
    #region Unity events

    void OnEnable()
    {
        DontDestroyOnLoad (this.transform.gameObject);
    }

    #endregion
}
