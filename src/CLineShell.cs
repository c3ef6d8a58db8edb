/*
 * Flies a shell in a straight line at a fixed speed, toward either a fixed point or a creep it
 * keeps following. Against a creep, it aims at a random point inside the creep's bounds and
 * updates its aim and rotation each frame. On arrival it either damages the creep and releases
 * itself, or, for a reshelling creep hit from the matching side, bounces back toward the ground
 * with no target. If the creep dies or is released mid-flight, the shell finishes at the last
 * aimed point and releases. Creep references are saved as ids and resolved in postLoad.
 */
using UnityEngine;
using System;
using System.IO;


public class CLineShell : CShell
{
    private const float SPAN_LIMIT = 10.0f;


	public CLineShell( CLevel _level, string dataName ) : base( _level, dataName )
	{
		setGraphics( _level.getFrontGraphics() );

		// Speed is in hex lengths per second; upgrade can change both speed and damage later.
		speed = getData<CLineShellData>().speed;
		damage = getData<CLineShellData>().damage;

		setFrame( getData<CLineShellData>().mainFrame );
	}
	

	public override void setTarget( CCreep _target )
	{
		targetCreep = _target;

		// The aim x runs from 30% to 70% of the creep's width and the height from 45% to 80% of
		// its height, then x shifts by 15% of the width according to the angle. Example: a minX of
		// −20 and a width of 40 give x from −8 to 8, shifted by 6.
		targetDelta.x = targetCreep.getMinX() + targetCreep.getSizeX()*0.3f + Rand.getFloat( 0.0f, targetCreep.getSizeX()*0.4f );
        targetDelta.y = targetCreep.getMinY() + targetCreep.getSizeY()*0.45f + Rand.getFloat( 0.0f, targetCreep.getSizeY()*0.35f );

        float angle = Utils.calcAngleDeg( getPosite2(), _target.getPosite2() );

        if ( angle >= 0.0f && angle < 180.0f )
            targetDelta.x -= targetCreep.getSizeX()*0.15f;
        else 
            targetDelta.x += targetCreep.getSizeX()*0.15f;

        // needHit is only ever set here, and onTarget uses it to place the hit effect below or
        // above the creep.
        if ( angle < 90.0f || angle >= 270.0f )
            needHit = true;

        // targetDelta.y is applied to z, which raises the aim point above the creep's ground
        // position.
        enableTargeting( new Vector3( targetCreep.getPositeX() + targetDelta.x, targetCreep.getPositeY(), targetCreep.getPositeZ() + targetDelta.y ) );
	}

    public override void setTarget( Vector3 posite )
    {
		enableTargeting( posite );
	}


    public Vector3 getTargetPosite()
	{
		return targetPosite;
	}

    public float calcMoveTime()
    {
        // Example: a distance of 300 at speed 5 with a hex length of 60 takes 1 second.
        return (getPosite()-targetPosite).magnitude/(speed*getLevel().getGrid().getHexLength());
    }



	public override void process()
	{
		base.process();

        // lifeTime stops growing once it reaches SPAN_LIMIT, so it saturates just above ten
        // seconds.
        if ( lifeTime < SPAN_LIMIT )
		    lifeTime += Timer.delta;

		if ( targeting )
		{
			if ( targetCreep != null )
			{
				// With the creep gone, the shell keeps flying to the last targetPosite, and
				// onTarget then only releases it.
				if ( targetCreep.isReleased() || targetCreep.isDied() )
				{
					targetCreep = null;
				}
				else
				{
					targetPosite = new Vector3( targetCreep.getPositeX() + targetDelta.x, targetCreep.getPositeY(), targetCreep.getPositeZ() + targetDelta.y );
				
					Vector2 shellScreenPos = MainCamera.toScreenCoords( getLevel().getFrontGraphics(), getPosite() );
					Vector2 targetScreenPos = MainCamera.toScreenCoords( getLevel().getFrontGraphics(), targetPosite );
			
					setRotate2( Utils.radToDeg*Utils.calcAngle( shellScreenPos, targetScreenPos ) );
				}
			}
			
			float distance = speed*Timer.delta*getLevel().getGrid().getHexLength();
			if ( (getPosite()-targetPosite).magnitude < distance )
			{
				onTarget();
			}
			else
			{
				setPosite( getPosite() + (targetPosite-getPosite()).normalized*distance );
			}
		}
	}


	public override void saveToStream( BinaryWriter bin, bool editorSave )
	{
		base.saveToStream(bin, editorSave);

        bin.Write( targeting );

        // Writes -1 for no creep, a released creep or an editor save; postLoad resolves only
        // non-negative ids.
        if ( targetCreep != null && !targetCreep.isReleased() && !editorSave )
            bin.Write( targetCreep.getId() );
        else
            bin.Write( -1 );

        Utils.writeVector3( bin, targetPosite/DB.getKoef() );
        bin.Write( damage );
        bin.Write( speed );
	}

    public override void loadFromStream( BinaryReader bin, int version)
	{
		base.loadFromStream(bin, version);

        targeting = bin.ReadBoolean();
        targetCreepId = bin.ReadInt32();
        targetPosite = Utils.readVector3( bin )*DB.getKoef();
        damage = bin.ReadSingle();
        speed = bin.ReadSingle();
	}

    public override void postLoad()
    {
        base.postLoad();

        if ( targetCreepId >= 0 )
        {
            targetCreep = (CCreep)getLevel().findParty( E_PARTY.CREEP, targetCreepId );
            if ( targetCreep == null )
                error("target creep not found");
        }
    }


    public void upgrade( float speedKoef, float damageKoef, float maxDamage )
    {
        speed *= speedKoef;
        damage *= damageKoef;

        // Example: a damage of 10 with a damageKoef of 1.5 and a maxDamage of 12 gives 12.
        if ( damage > maxDamage )
            damage = maxDamage;
    }

	
	protected virtual void onTarget()
	{
		if ( targetCreep != null )
		{
			float creepAngle = targetCreep.getAnimAngle()*Utils.degToRad;
			float shellAngle = Utils.calcAngle( getPosite2(), targetPosite );
			// C# % keeps the sign of the dividend, so a negative result is shifted into [0, 2π).
			// Example: creep 0.5 and shell 4.0 give −3.5, then about 2.78, which is inside the
			// deflect range.
			float deltaAngle = (creepAngle-shellAngle)%Utils.doublePi;
			if ( deltaAngle < 0.0f ) deltaAngle += Utils.doublePi; 

			if ( targetCreep.isReshell() && deltaAngle >= 0.5f*Utils.pi && deltaAngle < 1.5f*Utils.pi )
			{
				// The shell turns back by π and heads for a ground point 2 to 5 hex lengths away.
				// targetCreep is cleared, so its next arrival just releases it.
				shellAngle = shellAngle+Utils.pi; 
				
				float dist = Rand.getFloat( 2.0f, 5.0f )*getLevel().getGrid().getHexLength();
				targetPosite.x = getPositeX() + Mathf.Sin(shellAngle)*dist;
				targetPosite.y = getPositeY() + Mathf.Cos(shellAngle)*dist;
                targetPosite.z = 0.0f;
				targetCreep = null;

                enableTargeting( targetPosite );
			}
			else
			{
                if ( ( needHit || getLevel().getModesMgr().isDamageEnabled() ) && !String.IsNullOrEmpty( getData<CLineShellData>().hitName ) )
                {
                    CHit newHit;

                    if ( getLevel().getModesMgr().isDamageEnabled() )
                    {
                        newHit = new CHit( getLevel(), "damage_hit" );
                    }
                    else
                    {
                        newHit = new CHit( getLevel(), getData<CLineShellData>().hitName );
                    }

                    newHit.activate();
                    newHit.setPosite( getPositeX(), targetCreep.getPositeY() + (needHit ? -3.0f : 3.0f), getPositeZ() );
                }

                targetCreep.attack( damage, this );
				
				disableTargeting();
				release();
            }

            // Played for every arrival at a creep, whether the shell hit it or was deflected.
            Fwk.getSndMgr().playSound( DB.BALL_STRIKE_SND );
		}
		else
		{
			release();
		}
	}


    public float getLifeTime()
    {
        return lifeTime;
    }


    protected void enableTargeting( Vector3 _targetPosite )
	{
		targetPosite = _targetPosite;
		
		Vector2 shellScreenPos = MainCamera.toScreenCoords( getLevel().getFrontGraphics(), getPosite() );
		Vector2 targetScreenPos = MainCamera.toScreenCoords( getLevel().getFrontGraphics(), targetPosite );

		setRotate2( Utils.radToDeg*Utils.calcAngle( shellScreenPos, targetScreenPos ) );

		targeting = true;
	}

	protected virtual void disableTargeting()
	{
		targeting = false;
		targetCreep = null;
	}

	protected bool isTargeting()
	{
		return targeting;
	}


	private bool targeting;

	private Vector3 targetPosite;

	private CCreep targetCreep;

	private float speed;

	private float damage;

    private float lifeTime;

    private Vector2 targetDelta;

    private bool needHit;

	private int targetCreepId;
}
