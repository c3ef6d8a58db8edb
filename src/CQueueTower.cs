/*
 * Base for queue towers. It registers each activated instance with the level's queue graph,
 * removes it on release, and notifies the graph when the tower changes hex while active.
 */
using UnityEngine;

public class CQueueTower : CStayTower
{
    public CQueueTower( CLevel _level, string dataName ) : base( _level, dataName ) { }

    public override void activate()
    {
        base.activate();
        getQueueGraph().addTower( this );
    }

    public override void release()
    {
        if ( !isReleased() )
        {
            base.release();
            if ( isActivated() )
                getQueueGraph().removeTower( this );
        }
    }

    protected CQueueGraph getQueueGraph()
    {
        return getLevel().getQueueGraph();
    }

    protected override void onChangeHex( ref SHex hex )
    {
        base.onChangeHex( ref hex );
        if ( isActivated() )
            getQueueGraph().moveTower();
    }
}
