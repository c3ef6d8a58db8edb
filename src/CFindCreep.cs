/*
 * Rates a candidate target for a grid search: only a living, unreleased creep counts as actual,
 * and its priority is its distance from the search point, divided by 1000 when the target is
 * exactly a CBodyCreep.
 */
using UnityEngine;

class CFindCreep : CGridFinder {
	private bool accuracy;
	
	private bool actual;
	private float priority;

	public CFindCreep( Vector2 pos ) : base(pos) {
		accuracy = true;
	}

	public CFindCreep( Vector2 pos, bool _accuracy ) : base( pos ) {
		accuracy = _accuracy;
	}

	public override void setTarget( IParty party ) {
		base.setTarget( party );

		// The CCreep cast runs only after the type check passes, since && short-circuits.
		actual = !party.isReleased() && party.getType() == E_PARTY.CREEP && !((CCreep)party).isDied();

        if (actual)
        {
            if (party.GetType() == typeof(CBodyCreep))
            {
                priority = getDistance() / 1000; //обновление приоритета
            }
            else
            {
                priority = getDistance(); //обновление приоритета
            }
        }
	}

	public override bool isTargetActual() {
		return actual;
	}

	public override float getTargetPriority() {
		return priority;
	}

	public override bool isHighAccuracy() {
		return accuracy;
	}
}
