/*
 * Exposes two mutable static sizes: Height 48 and ItemHeight 72.
 */
using UnityEngine;

public class EquipmentTabPanel : MonoBehaviour {

	public static float Height = 48f;
	public static float ItemHeight = 72f;
}
