/*
 * Follows the parent in LateUpdate, scaling its position by Multiply then adding Add.
 */
using UnityEngine;

public class MoveToGroundUnderParent : MonoBehaviour
{
  public Vector3 Multiply = new Vector3(1f, 0f, 1f);
  public Vector3 Add = new Vector3(0f, 0.2f, 0f);

	void LateUpdate ()
	{
    // With the defaults, a parent at (3,5,2) puts this object at (3,0.2,2).
    transform.position = Vector3.Scale(transform.parent.position, Multiply) + Add;
	}
}
