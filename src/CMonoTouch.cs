/*
 * Routes mouse and touch input, once per frame, to registered controls and to listeners for
 * presses that land on no control. onUpdate picks at most one control per press: the enabled one
 * under the point with the highest Z, with the nearest center breaking ties. It then sends that
 * control begin, move and end calls until release, drag-off, disable or an open dialog. It calls
 * success only if the release lands on the control. Presses and releases that no control takes go
 * to the empty listeners, and the getters read the same input, preferring the mouse.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/**
 <remarks> Allows for monitoring of user input for each type of supported control. </remarks>
 */
public class CMonoTouch : CRelator
{
	/// <summary>
	/// Updated from touches in the Began, Moved or Ended phase; it is what getPosite2 returns on
	/// touch-only platforms.
	/// </summary>
	private Vector2 currentTouchPosite;
	/// <summary>
	/// Registration order matters: when Z and center distance tie exactly, the strict comparisons
	/// keep the earlier-registered control.
	/// </summary>
	private LinkedList<ITouched> touchs;
	private LinkedList<IEmptyTouched> emptys;
	/// <summary>
	/// The one control currently holding the press, or null; all begin/move/end calls go to it
	/// until it is cleared.
	/// </summary>
	private ITouched selectedTouch;
	/// <summary>
	/// Last position sent to the held control; used to detect movement and as the end point when
	/// the control is dropped without a fresh position.
	/// </summary>
	private Vector2 lastTouchPosite;
	private bool emptyTouch;
	
	public CMonoTouch()
	{
		touchs = new LinkedList<ITouched>();
		emptys = new LinkedList<IEmptyTouched>();
		selectedTouch = null;
		
		createGO();
		enableUpdate();
	}
	
	/// <summary>
	/// A duplicate registration only logs a warning, so a control is never listed twice.
	/// </summary>
	public void reg(ITouched touch)
	{
		if(touchs.Contains(touch))
		{warning("Touch already exist in TouchMgr");}
		else {touchs.AddLast(touch);}
	}
	
	public void reg(IEmptyTouched touch)
	{
		if(emptys.Contains(touch))
		{warning("EmptyTouch already exist in TouchMgr");}
		else {emptys.AddLast(touch);}
	}

	/**
	 <summary> Unregister touch handler </summary>
	 
	 <params name="touch"> Touch handler being unregistered </param>
	 */
	public void unreg(ITouched touch)
	{
		if(touchs.Contains(touch))
		{
			if( selectedTouch == touch)
			{ 
				selectedTouch = null;
			}
			touchs.Remove(touch);
		}
		else{ warning("Touch not found in TouchMgr"); }
	}

	/**
	 <summary> Unregister an empty touch </summary>
	 
	 <params name="touch"> Touch handler being unregistered </param>
	 */
	public void unreg(IEmptyTouched touch)
	{
		if(emptys.Contains(touch))
		{
			// Compared as plain objects so that an instance registered under both interfaces also
			// releases its held selection.
			if( (object)selectedTouch == (object)touch)
			{ 
				selectedTouch = null;
			}
			emptys.Remove(touch);
		}
		else{ warning("EmptyTouch not found in TouchMgr"); }
	}
	
	/**
	 <summary> Check if primary touch input down this frame </summary>
	 
	 <returns> TRUE if input down, or FALSE if not </returns>
	 */
	public bool isDown()
	{
		if(Platform.isSupportMouse())
		{
			// The mouse path leaves currentTouchPosite unchanged; on touch, only the first touch
			// in the Began phase is reported and stored.
			if(Input.GetKeyDown(KeyCode.Mouse0))
			{ return true; }
		}
		
		if(Platform.isSupportTouch())
		{
			for(int i = 0; i < Input.touchCount; ++i)
			{
				if(Input.touches[i].phase == TouchPhase.Began)
				{
					currentTouchPosite = Input.touches[i].position;
					return true;
				}
			}
		}
		return false;
	}
	
	/**
	 <summary> Check if primary touch input is not down this frame </summary>
	 
	 <returns> TRUE if up, FALSE if not </returns>
	 */
	public bool isUp()
	{
		if(Platform.isSupportMouse())
		{
			if(Input.GetKeyUp(KeyCode.Mouse0))	
			{ return true; }
			// A cursor outside the screen also counts as up, so dragging out of the window reads
			// as a release.
			if(Input.mousePosition.x < 0 || Input.mousePosition.x >= Screen.width || Input.mousePosition.y < 0 || Input.mousePosition.y >= Screen.height)
			{ return true; }
		}
		
		if(Platform.isSupportTouch())
		{
			for(int i = 0; i < Input.touchCount; ++i)
			{
				if(Input.touches[i].phase == TouchPhase.Ended)
				{
					currentTouchPosite = Input.touches[i].position;
					return true;
				}
			}
		}
		return false;
	}
	
	public Vector2 getPosite2 ()
	{
		// Input.mousePosition is a Vector3; its z is dropped by the conversion. If neither input
		// is supported, a zero vector is returned.
		if(Platform.isSupportMouse())
		{ return Input.mousePosition; }
		else if(Platform.isSupportTouch())
		{ return currentTouchPosite; }
		
		return new Vector2 (); 
	}
	
	public float getPositeX ()
	{
		if(Platform.isSupportMouse())
		{ return Input.mousePosition.x; }
		else if(Platform.isSupportTouch())
		{ return currentTouchPosite.x; }
		
		return 0; 
	}
	
	public float getPositeY ()
	{
		if(Platform.isSupportMouse())
		{ return Input.mousePosition.y; }
		else if(Platform.isSupportTouch())
		{ return currentTouchPosite.y; }
		
		return 0; 
	}
	
	/**
	 <summary> This function is called at the begining of each frame </summary>
	 */
	public override void onUpdate()
	{
		// touchEmptyS is cleared when a control takes the press, which suppresses the empty-begin
		// broadcast below.
		bool touchEmptyE = true;
		bool touchEmptyS = true;
		
		bool touchStart = false;
		bool touchEnd = false;
		
		float minCenterDist = System.Single.MaxValue;
		float selectedZ = -1.0f;
		
		// While a dialog exists, no control can be picked and any held control is ended.
		bool noDialog = !CGuiDialog.isExists();
		
		float dist;
		LinkedListNode<ITouched> itr;
		
		if(Platform.isSupportMouse())
		{
			if(selectedTouch == null)
			{
				if(Input.GetKeyDown(KeyCode.Mouse0))
				{
					touchStart = true;
					for(itr = touchs.First; itr != null; itr = itr.Next) 
					{
						// Distance is computed for every control but only matters among hit
						// candidates with the same Z.
						dist = (itr.Value.getTouchCenter() - (Vector2)Input.mousePosition).magnitude;
						if(itr.Value.isTouchEnabled() && noDialog && itr.Value.isTouchSelected((Vector2)Input.mousePosition) )
						{
							// Example: candidates at Z 1 with distance 10, Z 1 with distance 4 and
							// Z 2 with distance 50 select the Z 2 one. Without it, the distance-4
							// one wins. The null check lets the first hit win even when its Z is
							// below the initial -1.
							if(selectedTouch == null || selectedZ < itr.Value.getTouchZ() || 
								(selectedZ == itr.Value.getTouchZ() && dist < minCenterDist) )
							{
								minCenterDist = dist; 
								selectedZ = itr.Value.getTouchZ();
								selectedTouch = itr.Value;
							}
						}
					}
					if(selectedTouch != null)
					{
						selectedTouch.onTouchBegin((Vector2)Input.mousePosition);
						lastTouchPosite = (Vector2)Input.mousePosition;
						touchEmptyS = false;
					}
				}
				else if(Input.GetKeyUp(KeyCode.Mouse0) )	
				{
					touchEnd = true;
				}
			}
			else
			{
				if(selectedTouch.isTouchEnabled() && noDialog)
				{
					if(Input.GetKeyUp(KeyCode.Mouse0))
					{
						selectedTouch.onTouchEnd((Vector2)Input.mousePosition);
						// Success fires only if the release point is still over the control;
						// releasing elsewhere just ends it.
						if(selectedTouch.isTouchSelected((Vector2)Input.mousePosition) )
						{ selectedTouch.onTouchSuccess(); }
						selectedTouch = null;
					}
					else if(Input.mousePosition.x != lastTouchPosite.x || Input.mousePosition.y != lastTouchPosite.y)
					{
						// Dragging off the control or off the screen ends it without success.
						if(selectedTouch.isTouchSelected((Vector2)Input.mousePosition) &&
							Input.mousePosition.x >= 0 && Input.mousePosition.x < Screen.width && Input.mousePosition.y >= 0 && Input.mousePosition.y < Screen.height)
						{
							selectedTouch.onTouchMove((Vector2)Input.mousePosition);
							lastTouchPosite = Input.mousePosition;
						}
						else
						{
							selectedTouch.onTouchEnd((Vector2)Input.mousePosition);
							selectedTouch = null;
							touchEmptyS = false;
						}
					}
				}
				else
				{
					// Disabled or blocked by a dialog: ended at the last delivered position.
					selectedTouch.onTouchEnd(lastTouchPosite);
					selectedTouch = null;
				}
			}
		}
		
		if(Platform.isSupportTouch())
		{
			// If several touches qualify, the one with the highest index sets the position.
			for(int i = 0; i < Input.touchCount; ++i)
			{
				if(Input.touches[i].phase == TouchPhase.Moved || 
					Input.touches[i].phase == TouchPhase.Began || 
					Input.touches[i].phase == TouchPhase.Ended )
				{
					currentTouchPosite = Input.touches[i].position;
				}
			}
			
			// When the mouse also works, a control picked by the mouse earlier this frame sends
			// this code straight into the held branch.
			if(selectedTouch == null)
			{
				for(int i = 0; i < Input.touchCount; ++i)
				{
					if(Input.touches[i].phase == TouchPhase.Began)
					{
						touchStart = true;
						for(itr = touchs.First; itr != null; itr = itr.Next) 
						{
							dist = (itr.Value.getTouchCenter() - Input.touches[i].position).magnitude;
							if(itr.Value.isTouchEnabled() && noDialog && itr.Value .isTouchSelected(Input.touches[i].position))
							{
								if(selectedTouch == null || selectedZ < itr.Value.getTouchZ() || 
									(selectedZ == itr.Value.getTouchZ() && dist < minCenterDist) )
								{
									minCenterDist = dist; 
									selectedZ = itr.Value.getTouchZ();
									selectedTouch = itr.Value;
								}
							}
						}			
						if(selectedTouch != null)
						{
							lastTouchPosite = Input.touches[i].position;
							selectedTouch.onTouchBegin(Input.touches[i].position);
							touchEmptyS = false;
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Ended )	
					{
						touchEnd = true;
					}
				}
			}
			else
			{
				if(selectedTouch.isTouchEnabled() && noDialog)
				{
					for(int i = 0; i < Input.touchCount; ++i)
					{
						if(Input.touches[i].phase == TouchPhase.Ended)
						{
							selectedTouch.onTouchEnd(Input.touches[i].position);
							if(selectedTouch.isTouchSelected(Input.touches[i].position) )
							{ selectedTouch.onTouchSuccess(); }
							selectedTouch = null;
							touchEmptyS = false;
							break;
						}
						else if(Input.touches[i].phase == TouchPhase.Moved && lastTouchPosite != Input.touches[i].position)
						{
							// Unlike the mouse path, a touch drag is not checked against the
							// screen bounds.
							if(!selectedTouch.isTouchSelected(Input.touches[i].position))
							{
								selectedTouch.onTouchEnd(Input.touches[i].position);
								selectedTouch = null;
								break;
							}
							lastTouchPosite = Input.touches[i].position;
							selectedTouch.onTouchMove(lastTouchPosite);
						}
					}
				}
				else
				{
					selectedTouch.onTouchEnd(lastTouchPosite);
					selectedTouch = null;
				}
			}
		}
		
		LinkedListNode<IEmptyTouched> itrE;
		// Fires only when a press began this frame and no control took it; listeners get this
		// frame's position (lastTouchPosite belongs to the held control).
		if(touchEmptyS && touchStart)
		{
			for(itrE = emptys.First; itrE != null; itrE = itrE.Next) 
			{
				if(itrE.Value.isEmptyTouchEnabled() && noDialog)
				{ itrE.Value.onTouchBeginEmpty(getPosite2()); }
			}
		}
		
		// touchEmptyE stays true, so this fires whenever touchEnd was set, meaning a release
		// happened while no control was held.
		if(touchEmptyE && touchEnd)
		{
			for(itrE = emptys.First; itrE != null; itrE = itrE.Next) 
			{
				if(itrE.Value.isEmptyTouchEnabled() && noDialog)
				{ itrE.Value.onTouchEndEmpty(getPosite2()); }
			}
		}
	}
}
