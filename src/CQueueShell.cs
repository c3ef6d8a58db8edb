/*
 * Extends the line shell so it can pass through CQueuePassiveTower objects before reaching a
 * creep. setTarget aims at a tower's take point and notifies that tower. On arrival, the shell
 * stops targeting, is handed over with takeShell and is recorded in passiveTargets. It is drawn
 * only while flying. If its target tower is released, process looks up a replacement under the
 * same id or else flies to the old tower's ground position.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;


public class CQueueShell : CLineShell
{
	public CQueueShell( CLevel _level, string dataName ) : base( _level, dataName )
	{
		setGraphics( _level.getFrontGraphics() );

		passiveTargets = new LinkedList<CQueuePassiveTower>();
	}


	public void setTarget( CQueuePassiveTower _passiveTarget )
	{
		targetTower = _passiveTarget;
		
		enableTargeting( _passiveTarget.getPosite() + _passiveTarget.getTakeDelta() );
		
		targetTower.willTargeting( this );
	}


	public void arrivedToTower( CQueuePassiveTower _passiveTarget )
	{
		// The second frame is set only on reaching the first tower; loadFromStream restores it
		// from the saved count.
		if ( passiveTargets.Count == 0 )
			setFrame( getData<CQueueShellData>().mainFrame2 );
		disableTargeting();
		_passiveTarget.takeShell( this );
		passiveTargets.AddLast( _passiveTarget );
	}
	

	public override void draw()
	{
		if ( isTargeting() )
		{
			base.draw();
		}
	}


	public override void process()
	{
		base.process();

		if ( targetTower != null && targetTower.isReleased() )
		{
			// Searches by the released tower's id, which may now belong to a tower that replaced
			// it.
			IParty newTower = getLevel().findParty( E_PARTY.TOWER, targetTower.getId() );
			
			Vector3 towerTakedPosite = new Vector3( targetTower.getPositeX(), targetTower.getPositeY(), 0.0f );

			disableTargeting();

			if ( newTower == null || newTower.GetType() != typeof(CQueuePassiveTower) )
			{
				// targetTower is already cleared here, so arriving at this point goes through
				// base.onTarget with no creep and releases the shell.
				enableTargeting( towerTakedPosite );
			}
			else
			{
				setTarget( (CQueuePassiveTower)newTower );
			}
		}
	}
	
	
	public bool checkTarget( CQueuePassiveTower queueTower )
	{
		// True while the shell has not yet visited this tower.
		return !passiveTargets.Contains( queueTower );
	}

	
	protected override void onTarget()
	{
		if ( targetTower != null )
		{
			// If the tower was released in the meantime, the shell only stops targeting and is not
			// handed over.
			if ( !targetTower.isReleased() )
				arrivedToTower( targetTower );
			disableTargeting();
		}
		else
		{
			base.onTarget();
		}
	}


	public override void saveToStream( BinaryWriter bin, bool editorSave )
	{
		base.saveToStream(bin, editorSave);

        if ( targetTower != null )
            bin.Write( targetTower.getId() );
        else
            bin.Write( -1 );
        bin.Write( passiveTargets.Count );
        for ( LinkedListNode<CQueuePassiveTower> i = passiveTargets.First; i != null; i = i.Next )
            bin.Write( i.Value.getId() );
	}

    public override void loadFromStream( BinaryReader bin, int version)
	{
		base.loadFromStream(bin, version);

        targetTowerId = bin.ReadInt32();
        passiveTargetsIds = new int[ bin.ReadInt32() ];
        for ( int i = 0; i < passiveTargetsIds.Length; i++ )
            passiveTargetsIds[i] = bin.ReadInt32();

        if ( passiveTargetsIds.Length > 0 )
            setFrame( getData<CQueueShellData>().mainFrame2 );
	}

    public override void postLoad()
    {
        base.postLoad();

        if ( targetTowerId >= 0 )
        {
            targetTower = (CQueuePassiveTower)getLevel().findParty( E_PARTY.TOWER, targetTowerId );
            if ( targetTower == null )
                error("target tower not found");
        }

        if ( passiveTargets.Count > 0 )
        {
            error("passive targets count > 0");
            passiveTargets.Clear();
        }
        // Turns the ids read by loadFromStream back into towers, then drops the id array.
        for ( int i = 0; i < passiveTargetsIds.Length; i++ )
        {
            passiveTargets.AddLast((CQueuePassiveTower)getLevel().findParty( E_PARTY.TOWER, passiveTargetsIds[i] ));
            if ( passiveTargets.Last.Value == null )
                error("queue target tower not found");
        }
        passiveTargetsIds = null;
    }

	
	public int getPassivesCount()
	{
		return passiveTargets.Count;
	}


	public void markCrack()
	{
		cracked = true;
	}

	public bool isCracked() 
	{
		return cracked;
	}


	protected override void disableTargeting()
	{
		base.disableTargeting();

		// Clearing targetTower here means every stop, including the one in base.onTarget, forgets
		// the tower.
		targetTower = null;
	}
	

	private CQueuePassiveTower targetTower;

	private LinkedList<CQueuePassiveTower> passiveTargets;

	private bool cracked;

    private int targetTowerId;

    private int[] passiveTargetsIds;
}
