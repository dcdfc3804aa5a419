// Stands in for iTween's path component (iTweenPath): a named list of nodes in the scene, read back with GetPath.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in Object.FindObjectsOfType(typeof(iTweenPath)))
			if (string.Equals(p.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase)) return p.nodes.ToArray();
		Debug.LogWarning("iTweenPath: no path named " + requestedName);
		return null;
	}
}
