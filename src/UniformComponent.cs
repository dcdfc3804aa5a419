/*
 * On Start, builds a texture and a digit decal from a UniformTexture, loaded by name if
 * unassigned, and sets both on matching child renderer materials.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class UniformComponent : MonoBehaviour
{
	public UniformTexture Source;
	public string SourceName;
	public Material Material;
	public string Number;

	private IEnumerable<Material> getMaterial(Renderer renderer)
	{
		return from material in renderer.materials where material.name.StartsWith(Material.name) select material;
	}

	private void Start()
	{
		if(Source == null) { Source = (UniformTexture)Resources.Load(SourceName, typeof(UniformTexture)); }
		var texture = Source.CreateTexture();

		// Subtracting '0' turns each character into its digit, so "27" yields 2 then 7.
		var decal = Source.CreateDecalTexture(Number.Select(x => x - '0'), true, false);

		var materials = from renderer in GetComponentsInChildren<Renderer>() from material in getMaterial(renderer) select material;
		foreach (var material in materials)
		{
			material.mainTexture = texture;
			material.SetTexture("_DecalTex", decal);
		}
	}
}
