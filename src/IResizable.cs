using UnityEngine;

/// <summary>
/// A widget whose size can be set from code.
/// </summary>
public interface IResizable
{
	Vector2 Size { get; set; }
}
