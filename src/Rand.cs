/*
 * Static helpers over one shared System.Random, seeded once at type load with the current second,
 * giving booleans, ranged floats and bounded non-negative ints.
 */
using UnityEngine;

///-----------------///
///  Класс случайностей
///-----------------///
public static class Rand 
{
	private static System.Random	rnd;
	
	static Rand()
	{
		rnd	= new System.Random(System.DateTime.Now.Second);
	}
	
	public static bool	getBool()
	{
		return ((getUInt() % 2) == 0);
	}	
	
	public static float	getFloat(float minVal, float maxVal)
	{
		return ((float)(minVal + rnd.NextDouble() * (maxVal - minVal)));
	}
	
	public static int		getUInt()
	{
		return (rnd.Next());		
	}
	
	public static int		getUInt(int limit)
	{
		// Next() is never negative, so the result lies in 0..limit-1; a limit of 0 throws
		// DivideByZeroException.
		return (getUInt() % limit);
	}
}
