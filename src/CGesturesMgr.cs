/*
 * Turns the framework's touch input into tap, hold and drag gestures, once per update. Each
 * gesture's exists flag lasts for a single update, because onUpdate clears every flag before it
 * runs detection. A press resets every gesture's start position and timer. While the touch is
 * held, tap and hold fire once their timers cross a threshold, provided the finger stayed within a
 * few pixels. Drag fires on every update in which the position changes.
 */
using UnityEngine;

public class CGesturesMgr : CRelator
{
	// Service classes
	
	private class CGestureEx : CGesture
	{
		public bool exists = false;
		
		/// <summary>
		/// Seconds accumulated since the last press. It stops growing once it reaches the gesture's
		/// threshold, so tap and hold fire at most once per touch.
		/// </summary>
		public float sumTime = 0.0f;
		/// <summary>
		/// Last seen touch position used by drag; posite keeps the press position for the distance
		/// checks.
		/// </summary>
		public Vector2 posite2;
	}
	
	// Public methods
	
	public CGesturesMgr()
	{
		// Create gestures storage
		
		gestures = new CGestureEx[(int)E_GESTURE.COUNT];
		
		for ( int i = 0; i < (int)E_GESTURE.COUNT; ++i )
		{
			gestures[i] = new CGestureEx();
		}
		
		createGO();
		
		enableUpdate();
	}
	
	// Mandatory handlers
	
    static float TAP_TIME = 0.1f; // In seconds
	static float TAP_LENGTH = 5.0f; // In pixels
	
	static float HOLD_TIME = 1.0f; // In seconds
	static float HOLD_LENGTH = TAP_LENGTH; // In pixels
	
	public override void onUpdate()
	{
		// Dismiss existed gestures
		
		for ( int i = 0; i < (int)E_GESTURE.COUNT; ++i )
		{
			if ( gestures[i].exists ) 
			{
				dropGesture((E_GESTURE)i);
			}
		}
		
		if ( touch )
		{
			// Detect tap gesture
			
			int tap = (int)E_GESTURE.TAP;
			
			// Timing starts on the update after the press, since the press is stored below. With
			// 0.016 s frames, tap fires on the seventh update (7 × 0.016 = 0.112 ≥ 0.1).
			if ( gestures[tap].sumTime < TAP_TIME )
			{
				gestures[tap].sumTime += Timer.delta;
				
				if ( gestures[tap].sumTime >= TAP_TIME ) 
				{
					// Moving 5 pixels or more from the press position cancels the tap for this
					// touch, because the timer has already passed its threshold.
					if ( ( gestures[tap].posite - Fwk.getTouch().getPosite2() ).magnitude < TAP_LENGTH )
					{
						gestures[tap].exists = true;
					}
				}
			}
			
			// Detect hold gesture
			
			int hold = (int)E_GESTURE.HOLD;
			
			if ( gestures[hold].sumTime < HOLD_TIME )
			{
				gestures[hold].sumTime += Timer.delta;
				
				if ( gestures[hold].sumTime >= HOLD_TIME ) 
				{
					if ( ( gestures[hold].posite - Fwk.getTouch().getPosite2() ).magnitude < HOLD_LENGTH )
					{
						gestures[hold].exists = true;
					}
				}
			}
			
			// Detect drag gesture
			
			int drag = (int)E_GESTURE.DRAG;
			
			// Example: moving from (10,10) to (13,14) gives a delta of (3,4), and the stored
			// position becomes (13,14).
			if ( gestures[drag].posite2 != Fwk.getTouch().getPosite2() )
			{
				gestures[drag].delta = Fwk.getTouch().getPosite2() - gestures[drag].posite2;
				gestures[drag].posite2 = Fwk.getTouch().getPosite2();
				
				gestures[drag].exists = true;
			}
		}
		
		// Store new gestures captured
		
		if ( Fwk.getTouch().isDown() ) 
		{
			// The reset runs after detection, so the update that sees the press detects no
			// gesture.
			touch = true;
			
			for ( int i = 0; i < (int)E_GESTURE.COUNT; ++i )
			{
				gestures[i].posite = Fwk.getTouch().getPosite2();
				gestures[i].posite2 = Fwk.getTouch().getPosite2();
				
				gestures[i].sumTime = 0.0f;
			}
		}
		
		// Gestures detected in this update stay visible until the next onUpdate clears them.
		if ( Fwk.getTouch().isUp() ) 
		{
			touch = false;
		}
	}
	
	// Public methods - accessors
	
	public bool isGestureExists( E_GESTURE type )
	{
		return getGestureEx(type).exists;
	}
	
	public CGesture getGesture( E_GESTURE type )
	{
		return gestures[(int)type];
	}
	
	public void dropGesture( E_GESTURE type )
	{
		getGestureEx(type).exists = false;
	}
	
	
	// Private methods
	
	private CGestureEx getGestureEx( E_GESTURE type )
	{
		return gestures[(int)type];
	}
	
	// Data
	
	private CGestureEx[] gestures;
	
	private bool touch;
}
