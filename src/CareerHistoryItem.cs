/*
 * Builds one history entry for a date: it adds three rows to the table, lays them out, then grows
 * the frame to fit.
 */
using UnityEngine;
using ObjectPersistence;

public class CareerHistoryItem : MonoBehaviour {

	[SerializeField]
	private GameObject careerHistoryItemPrefab;
	
	[SerializeField]
	private UISprite frame;
	
	[SerializeField]
	private UILabel dateLabel;

	[SerializeField]
	private UITablePositioned table;

	public void PopulateForDate(BallGameDate date)
	{
		dateLabel.text = date.ToString();
		
		var obj = NGUITools.AddChild(table.gameObject, careerHistoryItemPrefab);
		obj.name = "00";
		obj = NGUITools.AddChild(table.gameObject, careerHistoryItemPrefab);
		obj.name = "01";
		obj = NGUITools.AddChild(table.gameObject, careerHistoryItemPrefab);
		obj.name = "02";
		
		table.Reposition();
		
		
		Vector3 scale = frame.transform.localScale;
		// The height is 58 plus 30 per table child, for example 148 for three rows. Calling again
		// adds three more rows, giving 238.
		scale.y = 58f + (table.transform.GetChildCount() * 30);
		
		frame.transform.localScale = scale;
		
		// The collider is added after resizing so that it matches the final frame.
		NGUITools.AddWidgetCollider(gameObject);
		
		
	}
}
