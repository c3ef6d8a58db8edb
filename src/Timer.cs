/*
 * Holds a per-frame delta and time copied from Unity's Time in update(); a positive value set by
 * enableManual replaces the real delta until disableManual.
 */
using UnityEngine;

///-----------------///
///   Класс таймера
///-----------------///
public static class Timer
{
	public static float		delta;
	public static float		time;
	private static float	manual;
	
	static Timer()
	{
		delta  = 1 / 30f;
		manual = 0;
	}
	
	public static void	update()
	{
		if (manual <= 0)
		{
			delta = Time.deltaTime;
		}
		else
		{
			delta = manual;
		}
		time = Time.time;
	}
	
	public static void	enableManual(float _delta)
	{
		manual	= _delta;
		delta	= _delta;
	}
	
	public static void	disableManual()
	{
		delta	= Time.deltaTime;
		manual	= 0;
	}
}
