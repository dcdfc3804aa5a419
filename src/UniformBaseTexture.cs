/*
 * A PNG texture asset that also keeps a list of X,Y positions, with four default points.
 */
using System;
using UnityEngine;

public class UniformBaseTexture : PngTexture
{
	/// <summary>
	/// Serializable, so Unity can store and edit the nested positions inside the asset.
	/// </summary>
	[System.Serializable]
	public class NumberPosition
	{
		public NumberPosition(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X;
		public int Y;
	}

	public NumberPosition[] NumberPositions = new NumberPosition[]{
		new NumberPosition(344, 406),
		new NumberPosition(81, 167),
		new NumberPosition(330, 155),
		new NumberPosition(102, 401)
	};
}
