/*
 * Rolls a shell in a straight line for a fixed number of hex lengths. It hits each creep it passes
 * at most once, and its damage shrinks each time it enters a new hex. After every sixth of a hex
 * travelled, process checks the creeps near the shell. The roll ends on reaching the end point, or
 * on a hex that is off the graph or blocked by something other than the launching tower. The crash
 * animation then plays, the trace stops, and the shell releases itself once both have finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;


public class CBowlingShell : CShell
{
	public CBowlingShell( CLevel _level, string dataName ) : base( _level, dataName )
	{
		setGraphics( getLevel().getFrontGraphics() );

        rotateIndex = addAnimURD(getData<CBowlingShellData>().moveAnimUp, getData<CBowlingShellData>().moveAnimRightUp, getData<CBowlingShellData>().moveAnimRight, getData<CBowlingShellData>().moveAnimRightDown, getData<CBowlingShellData>().moveAnimDown);

		// Data speed is in hex lengths per second and is converted once to world units.
		realSpeed = getData<CBowlingShellData>().speed*getLevel().getGrid().getHexLength();

		attakedsIds = new LinkedList<int>();

		// Damage multiplier: it starts at full damage and is scaled by the data's attenuate on
		// each new hex.
		attenuate = 1.0f;

        if ( getData<CBowlingShellData>().fire )
        {
            trace = new CTrace( DB.SHELLS_BIN, DB.SHELLS_PNG, 16 );
            trace.setMinAlphaSpeed( -1.3f );
            trace.setMaxAlphaSpeed( -1.3f );
            trace.setMinScale( 0.6f, 0.6f );  
            trace.setMaxScale( 0.9f, 0.9f );  
            trace.setMinScaleSpeed( 0.0f, 0.0f );  
            trace.setMaxScaleSpeed( 0.0f, 0.0f );
        }
		else
        {
            trace = new CTrace( DB.SHELLS_BIN, DB.SHELLS_PNG, 48, 1 );
            trace.setMinAlphaSpeed( -3.0f );
            trace.setMaxAlphaSpeed( -3.0f );
            trace.setMinScale( 0.2f, 0.2f );  
            trace.setMaxScale( 0.4f, 0.4f );  
            trace.setMinScaleSpeed( 0.8f, 1.6f );  
            trace.setMaxScaleSpeed( 2.0f, 3.0f );
        }

        trace.setGraphics( getLevel().getFrontGraphics() );
        trace.setMinPerSecond( 35.0f );
        trace.setMaxPerSecond( 35.0f );
		trace.setMinRadius( 3.0f*DB.getKoef() );
        trace.setMaxRadius( 3.0f*DB.getKoef() );     
	}


	public override void release()
	{
		if ( !isReleased() )
		{
			base.release();

        	trace.release();
		}
	}

	public override void activate()
	{
		base.activate();

		// The start hex is recorded so that leaving the launch hex counts as the first change.
		lastHex = getLevel().getGrid().toHex( getPosite2() );

        Fwk.getSndMgr().playSound(DB.BOWLING_SND);
	}


	public override void setTower( CTower tower )
	{
		// Remembered so that the launching tower's own blocked hex does not stop the roll.
		towerHex = tower.getHex();
	}


	public override void setTarget( CCreep creep )
	{
		setTarget( creep.getPosite() );
	}

    public override void setTarget( Vector3 posite )
	{
		// The end point lies distance hex lengths from the start, in the direction of posite,
		// however far posite is. Example: a distance of 4 and a hex length of 50 put it 200 units
		// out, even for a target 30 units away.
		targetPosite = getPosite2() + ((Vector2)posite - getPosite2()).normalized*getData<CBowlingShellData>().distance*getLevel().getGrid().getHexLength();

		rotateAnim( rotateIndex, Utils.calcAngleDeg( getPosite2(), posite) );
		playAnim( true );
	}
    

	public override void draw()
	{
		// After a crash the body is drawn only until the crash animation ends, while the trace
		// keeps drawing so its particles can fade.
		if ( !death || ( death && !isAnimEnded() ) )
		{
			base.draw();
		}

        trace.draw();
    }
    
    public override void process()
	{
		base.process();
		
        trace.process();

		if ( !death ) 
		{
			float distance = realSpeed*Timer.delta;
			sumDistance += distance;
			
			// Every sixth of a hex, sumDistance is reused as a hit radius of a third of a hex, and
			// it is reset to zero below. With a hex length of 60, this checks every 10 units with
			// a radius of 20.
			if ( sumDistance >= getLevel().getGrid().getHexLength()/6.0f ) 
			{
				sumDistance = getLevel().getGrid().getHexLength()/3.0f;
				
				SHex hex = getLevel().getGrid().toHex( getPosite2() );
				if ( lastHex != hex ) 
				{
					lastHex = hex;
					// Example: with a data attenuate of 0.8, a creep hit after two hex changes
					// takes 0.64 of the base damage.
					attenuate *= getData<CBowlingShellData>().attenuate;
				}
				
				for ( int a = 0; a <= 1; a++ ) 
				{
					hex = getLevel().getGrid().toHex( getPosite2() );
					for ( int d = 0; d < hex.getNeightsCount(a); d++ ) 
					{
						if ( getLevel().getGrid().isHexExists( hex ) ) {
							for ( LinkedListNode<IGridParty> p = getLevel().getGrid().getPartys(hex).First; p != null; p = p.Next ) {
								if ( p.Value.getType() == E_PARTY.CREEP ) {
									if ( (p.Value.getPosite2()-getPosite2()).magnitude < sumDistance && !attakedsIds.Contains(p.Value.getId()) ) {
										// The id is stored before the attack, so this shell cannot
										// damage the same creep twice.
										attakedsIds.AddLast(p.Value.getId());
										
										((CCreep)p.Value).attack( attenuate*getData<CBowlingShellData>().damage, this );

                                        if ( !String.IsNullOrEmpty(getData<CBowlingShellData>().hitName) )
                                        {
                                            CHit newHit;

// In damage mode the generic damage hit replaces the data's effect. No effect is spawned at all
// when hitName is empty.
if ( getLevel().getModesMgr().isDamageEnabled() )
{
    newHit = new CHit( getLevel(), "damage_hit" );
}
else
{
    newHit = new CHit( getLevel(), getData<CBowlingShellData>().hitName );
}

                                            newHit.activate();
                                            newHit.setPosite( (getPositeX() + p.Value.getPositeX())/2.0f, p.Value.getPositeY() - 1.0f, getPositeZ() );
                                        }
									}
								}
							}
						}
						
						if ( d > 0 ) 
							hex = hex.getNeight(d/a);
					}
				}
				
				hex = getLevel().getGrid().toHex( getPosite2() );
				// The roll ends on a hex missing from the graph, or on a blocked hex that is not
				// towerHex.
				if ( !getLevel().getGraph().isHexExists(hex) || ( getLevel().getGraph().isHexExists(hex) && getLevel().getGraph().isBlocked(hex) && hex != towerHex )  ) 
				{
                    death = true;

					setAnim( getData<CBowlingShellData>().crashAnim );
					playAnim();
					trace.stop();
					
                    Fwk.getSndMgr().playSound(DB.CRACK_SND);
				}

				sumDistance = 0.0f;
			}
			
			// When the remaining distance is shorter than this frame's step, the shell stops
			// instead of overshooting the end point.
			if ( (getPosite2()-targetPosite).magnitude < distance )
			{
				death = true;
				setAnim( getData<CBowlingShellData>().crashAnim );
				playAnim();
				trace.stop();
			}
			else
			{
				setPosite2( getPosite2() + (targetPosite-getPosite2()).normalized*distance );
			}
		}
		else
		{
			if ( isAnimEnded() && trace.isEnded() )
				release();
		}
	}


	public override void saveToStream( BinaryWriter bin, bool editorSave )
	{
		base.saveToStream(bin, editorSave);

        Utils.writeVector2( bin, targetPosite/DB.getKoef() );
        bin.Write( sumDistance );
        bin.Write( attenuate );
        bin.Write( towerHex.x );
        bin.Write( towerHex.y );
        bin.Write( lastHex.x );
        bin.Write( lastHex.y );
        Utils.writeIntList( bin, attakedsIds );
	}


    public override void loadFromStream( BinaryReader bin, int version)
	{
		base.loadFromStream(bin, version);

        targetPosite = Utils.readVector2(bin)*DB.getKoef();
        sumDistance = bin.ReadSingle();
        attenuate = bin.ReadSingle();
        towerHex.x = bin.ReadInt32();
        towerHex.y = bin.ReadInt32();
        lastHex.x = bin.ReadInt32();
        lastHex.y = bin.ReadInt32();

        // Restoring the ids keeps creeps that were already hit from being hit again after a load.
        attakedsIds = Utils.readIntList( bin );
	}


	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);

		if ( trace != null )
			trace.setPosite( new Vector3( newPosite.x, newPosite.y, 0.0f ) );
	}


	private bool death;

    private Vector2 targetPosite;

	private float sumDistance;

	private float attenuate;

	private int rotateIndex;

	private SHex lastHex, towerHex;

	private LinkedList<int> attakedsIds;

	private float realSpeed;

	private CTrace trace;
}
