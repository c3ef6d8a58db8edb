/*
 * Flies a shell along a ballistic arc to a fixed point and, after a fixed flight time, damages the
 * creeps within a radius of where it lands. setTarget works out the launch velocity from the
 * current position, the target and flyTime. process then applies that velocity under the level
 * gravity each frame and counts leftTime down. When leftTime runs out it deals the damage, spawns
 * effects and releases itself. An optional trace follows the shell through onChangePosite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;


public class CArcShell : CShell
{
	public CArcShell( CLevel _level, string dataName ) : base( _level, dataName )
	{
        setGraphics( _level.getFrontGraphics() );

		flyTime = getData<CArcShellData>().flyTime;
		leftTime = flyTime;
		
		setFrame( getData<CArcShellData>().mainFrame );
        navigate = getData<CArcShellData>().navigate;

		// A negative traceStartFrame means no trace, so trace stays null and every later use
		// checks for null.
		if ( getData<CArcShellData>().traceStartFrame >= 0 )
		{
            trace = new CTrace( DB.SHELLS_BIN, DB.SHELLS_PNG, getData<CArcShellData>().traceStartFrame, getData<CArcShellData>().traceFramesCount );
            trace.setGraphics( _level.getFrontGraphics() );
            trace.setMinPerSecond( 60.0f );
            trace.setMaxPerSecond( 60.0f );
            trace.setMinScale( 1.0f, 1.0f );
            trace.setMaxScale( 1.0f, 1.0f ); 
            trace.setMinScaleSpeed( -6.0f, -6.0f ); 
            trace.setMaxScaleSpeed( -6.0f, -6.0f );
            trace.setMinRadius( 3.0f*DB.getKoef() );
            trace.setMaxRadius( 3.0f*DB.getKoef() );
		}
	}


	/// <summary>
	/// The isReleased guard lets release run again, as process does, without releasing the trace
	/// twice.
	/// </summary>
	public override void release()
	{
		if ( !isReleased() )
		{
            base.release();
			
			if ( trace != null )
				trace.release();
		}		
	}

    public override void setTarget( CCreep _target )
    {
        // Aims once at the creep's horizontal centre at z = 0; the arc does not follow the creep
        // afterwards.
        setTarget( new Vector3( _target.getPositeX() + _target.getCenterX(), _target.getPositeY(), 0.0f ) );
	}

    public override void setTarget( Vector3 posite )
    {
		targetPosite = posite;

        // Resetting leftTime makes every retarget start a full flyTime flight from the current
        // position.
        leftTime = flyTime;
        parabolaSpeed = calcParabola( getPosite(), targetPosite, leftTime, getLevel().getGravitation() );
	}


    public override void draw()
    {
		base.draw();

		if ( trace != null )
			trace.draw();
	}

	public override void process()
	{
		base.process();

		if ( trace != null )
			trace.process();

		leftTime -= Timer.delta;
		
		if ( leftTime <= 0.0f )
		{
			LinkedList<IGridParty> targets = getLevel().getGrid().findAllTargets( getData<CArcShellData>().radius, new CFindCreep(getPosite2()) );

            float dmg = getData<CArcShellData>().damage;
            // Fewer targets get a larger multiplier: one creep takes 3.5 times the base damage,
            // two take 2.5 times each, three 2.0, four 1.3, and five or more take the base damage.
            if ( targets.Count == 1 )
                dmg *= 3.5f;
            else if ( targets.Count == 2 )
                dmg *= 2.5f;
            else if ( targets.Count == 3 )
                dmg *= 2.0f;
            else if ( targets.Count == 4 )
                dmg *= 1.3f;

			for ( LinkedListNode<IGridParty> p = targets.First; p != null; p = p.Next )
			{
				( ( CCreep )p.Value ).attack( dmg, this );

                if ( getLevel().getModesMgr().isDamageEnabled() )
                {
                    CHit hit = new CHit( getLevel(), "damage_hit" );
                    hit.activate();
                    hit.setTarget((CCreep)p.Value);
                }
			}

            if ( !String.IsNullOrEmpty( getData<CArcShellData>().explodeName ) )
            {
                CExplode e = new CExplode( getLevel(), getData<CArcShellData>().explodeName );
			    e.setPosite( getPosite() );
                e.activate();
            }
			
			release();
		}
		else
		{
            // The screen position is read before the move, so the rotation below follows this
            // frame's on-screen step.
            Vector2 targetScreenPos = Vector2.zero;
            if ( navigate )
			    targetScreenPos= MainCamera.toScreenCoords( getGraphics(), getPosite() );
			
			// код для траектории параболы
			// x0 + v0x * t;
			// y0 + v0y * t;
			// z0 + v0z * t - g * t^2 / 2;
			
			parabolaSpeed.z -= getLevel().getGravitation() * Timer.delta;
            setPosite2( getPosite2() + new Vector2( parabolaSpeed.x, parabolaSpeed.y ) * Timer.delta );
			setPositeZ( getPositeZ() + parabolaSpeed.z * Timer.delta );
			
            if ( navigate )
			    setRotate2( Utils.radToDeg*Utils.calcAngle( targetScreenPos, MainCamera.toScreenCoords( getGraphics(), getPosite() ) ) );
		}
	}


	public override void saveToStream( BinaryWriter bin, bool editorSave )
	{
		base.saveToStream(bin, editorSave);

        bin.Write( leftTime );
        // Vectors are divided by DB.getKoef() on save and multiplied on load, so the stream holds
        // scale-free values; the write order must match loadFromStream.
        Utils.writeVector3( bin, targetPosite/DB.getKoef() );
        Utils.writeVector3( bin, parabolaSpeed/DB.getKoef() );
        bin.Write( flyTime );
	}

    public override void loadFromStream( BinaryReader bin, int version )
	{
		base.loadFromStream(bin, version);

        leftTime = bin.ReadSingle();
        targetPosite = Utils.readVector3( bin )*DB.getKoef();
        parabolaSpeed = Utils.readVector3( bin )*DB.getKoef();
        flyTime = bin.ReadSingle();
	}


    protected override void onChangePosite(ref Vector3 newPosite)
    {
        base.onChangePosite(ref newPosite);

        if ( trace != null )
            trace.setPosite(newPosite);
    }


    /// <summary>
    /// Splits the flight into a constant ground speed v0 = dist / time and a vertical speed vz =
    /// dz/time + g·time/2, so that z0 + vz·t − g·t²/2 equals to.z at t = time. Example: dist 10,
    /// time 2, g 5 and dz 0 give v0 5 and vz 5, which peaks at t = 1 and is back at height zero at
    /// t = 2.
    /// </summary>
    private Vector3 calcParabola( Vector3 from, Vector3 to, float time, float g )
    {
        float dist = ((Vector2)to - (Vector2)from).magnitude;
        float dz = to.z - from.z;

        float v0 = dist / time;

        Vector3 res;
        res.x = ((Vector2)to - (Vector2)from).normalized.x * v0;
        res.y = ((Vector2)to - (Vector2)from).normalized.y * v0;
        res.z = dz / time + g * time / 2.0f;

        return res;
    }


	private float leftTime;

    private Vector3 targetPosite;

	private float flyTime;

	/// <summary>
	/// The x and y parts stay fixed in flight, while process lowers z by gravity each frame.
	/// </summary>
	private Vector3 parabolaSpeed;

	private int targetCreepId;

	/// <summary>
	/// When set, process turns the sprite along its on-screen direction of travel.
	/// </summary>
	private bool navigate;

	CTrace trace;
}
