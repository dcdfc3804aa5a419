/*
 * Shows a Cost on a label; setting Cost or CurrencyAmount rewrites the label from cost.ToString().
 */
using UnityEngine;
using System;
using ObjectPersistence;

public class CurrencyLabel : MonoBehaviour
{
	// Fields
	[SerializeField] UILabel label;
	[SerializeField] Cost cost;

	// Accessors
	public Cost Cost { get { return cost; } set { cost = value; label.text = cost.ToString(); } }
	public long CurrencyAmount { get { return Convert.ToInt64(cost.Amount); } set { cost.Amount = value; label.text = cost.ToString(); } }
}
