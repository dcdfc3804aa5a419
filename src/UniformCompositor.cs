/*
 * A ScriptableObject asset that holds four material references and has no logic.
 */
using UnityEngine;

public class UniformCompositor : ScriptableObject
{
	public Material BaseMaterial;
	public Material DecalMaterial;
	public Material ClearMaterial;
	public Material NumberBaseMaterial;
}
