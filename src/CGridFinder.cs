/*
 * Base for target searches from a fixed point: setTarget stores the straight-line distance to the
 * party, which subclasses read through getDistance when computing priority.
 */
using UnityEngine;

public abstract class CGridFinder {
	private float distance;
	private Vector2 posite;

	public abstract bool isTargetActual();
	public abstract float getTargetPriority();
	
	public CGridFinder( Vector2 _posite ) {
		posite = _posite;
	}

	public float getDistance() {
		return distance;
	}

	public virtual void setTarget( IParty party ) {
		distance = ( posite - party.getPosite2() ).magnitude;
	}	
	
	public Vector2 getPosite2() {
		return posite;
	}

	public virtual bool isHighAccuracy() {
		return true;
	}
}
