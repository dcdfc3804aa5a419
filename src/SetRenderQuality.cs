/*
 * A component whose only hook, Awake, is empty, so it does nothing.
 */
using UnityEngine;

public class SetRenderQuality : MonoBehaviour
{
	void Awake()
	{
	}
}
