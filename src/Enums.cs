/*
 * Helpers over Enum.GetValues. T is unconstrained, so a non-enum type passes compilation and
 * throws ArgumentException at runtime.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public static class Enums
{
	public static IEnumerable<T> Get<T>()
	{
		return Enum.GetValues(typeof(T)).Cast<T>();
	}

	public static Array AsArray<T>()
	{
		return Enum.GetValues(typeof(T));
	}

	public static int Length<T>()
	{
		return Enum.GetValues(typeof(T)).Length;
	}
}
