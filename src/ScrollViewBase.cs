/*
 * Manages a grid of items inside an NGUI scroll area. Awake takes the grid, draggable camera,
 * viewport and Container child from the hierarchy and applies the cell size. AddItem parents each
 * item to the grid, links its drag handler to the camera and repositions the grid, and Reset
 * destroys all added items. With drag scrolling off, item colliders are disabled and AddItem
 * shifts the viewport to follow new items instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollViewBase : MonoBehaviour {
	
	public GameObject m_itemPrefab;

	// Private variables
	private List<GameObject> m_itemList = new List<GameObject>();

	public float m_cellWidth = 150f;
	public float m_cellHeight = 200f;
	public bool m_bCanScrollOnDrag = true; // If you can ever scroll this window



	UIGrid m_grid;
	UIDraggableCamera m_draggableCamera;
	UIViewport m_viewport;
	GameObject m_container;

	void Awake()
	{
		m_grid = gameObject.GetComponentInChildren<UIGrid>();
		m_draggableCamera = gameObject.GetComponentInChildren<UIDraggableCamera>();
		m_viewport = gameObject.GetComponentInChildren<UIViewport>();
		m_container = this.transform.FindChild("Container").gameObject;

		m_grid.cellWidth = m_cellWidth;
		m_grid.cellHeight = m_cellHeight;

		m_grid.Reposition( );
	}

	public void AddItem( GameObject go )
	{
		// Each item needs a UIDragCamera component. Its position is then set by the grid's
		// Reposition below.
		go.transform.parent = m_grid.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.localRotation = Quaternion.identity;
		go.GetComponent<UIDragCamera>().draggableCamera = m_draggableCamera;

		m_itemList.Add( go );

		m_grid.Reposition( );

		if( !m_bCanScrollOnDrag )
		{
			go.transform.collider.enabled = false;

			Vector3 newPos = m_viewport.transform.localPosition;

			if( m_grid.arrangement == UIGrid.Arrangement.Vertical )
			{
				// Shifts by one cell when the new item lies within a cell of the container's
				// bottom, using the container's scale as its extent. With scale y 600 and cell
				// height 200, an item at y -500 is below -400, so the viewport moves down 200.
				if( go.transform.localPosition.y < -m_container.transform.localScale.y + m_cellHeight )
				{
					newPos.y -= m_cellHeight;
				}
			}
			else
			{
				if( go.transform.localPosition.x > m_container.transform.localScale.x - m_cellWidth )
				{
					newPos.x += m_cellWidth;
				}
			}

			m_viewport.transform.localPosition = newPos;
		}
	}

	public void EnableScrollOnDrag( bool bEnable )
	{
		m_bCanScrollOnDrag = bEnable;
		foreach( GameObject item in m_itemList )
		{
			item.transform.collider.enabled = bEnable;
		}

		// Momentum is cleared so any ongoing drag glide stops when scrolling is toggled.
		m_draggableCamera.currentMomentum = new Vector2(0,0);
	}

	public void Reset()
	{
		foreach( GameObject item in m_itemList )
		{
			DestroyImmediate( item );
		}

		m_itemList.Clear( );
		m_grid.Reposition( );
		// Returns the viewport to the origin, undoing any shifts AddItem applied.
		m_viewport.transform.localPosition = Vector3.zero;
	}

	public GameObject ItemPrefab
	{
		get{ return m_itemPrefab; }
	}

}
