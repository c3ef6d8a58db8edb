/*
 * Runs a throwing tower that works through the shared queue graph. On each reload it asks the
 * graph for a creep or a passive queue tower to aim at and plays a directional throw animation. At
 * the throw frame it spawns a shell aimed at that creep, at that tower, or at the last recorded
 * target point. A static counter across all activated instances resets the graph's
 * calculated-creep bookkeeping once per round of process calls. The throw animation is sped up to
 * fit the shell reload, and the targets are saved as ids and resolved again in postLoad.
 */
using UnityEngine;
using System.IO;

public class CQueueActiveTower : CQueueTower
{
    private float reloadTime;
    private float atackLeftTime;

    enum E_STATE
    {
        NONE,
        ATACK,
        POST_ATACK
    }

    E_STATE state;

    private CQueuePassiveTower outTower;
    private CCreep outCreep;
    private Vector3 targetPosite;

    private float reloadMaxTime;

    private float atackAnimSpeed;

    private float realRadius;
    private int outCreepId;
    private int outTowerId;



    public CQueueActiveTower( CLevel _level, string dataName ) : base( _level, dataName )
    {
        reloadMaxTime = DB.getData< CShellData >( getData< CQueueActiveTowerData >().shellData ).reloadTime;
        // A random start puts the first search within half a second of activation at aura 1.
        reloadTime = Rand.getFloat( Mathf.Max( reloadMaxTime - 0.5f, 0 ), reloadMaxTime );

        realRadius = getGrid().getHexLength() * getData< CQueueActiveTowerData >().radius;

        // Fills atackAnimSpeed before the first throw, since process applies it on every throw.
        onChangeAccelAura( 1.0f );

        attackAnimIndex = addAnimFB( getData< CQueueActiveTowerData >().atackAnimFront, getData< CQueueActiveTowerData >().atackAnimBack );

        state = E_STATE.NONE;
    }

    private int attackAnimIndex;

    /// <summary>
    /// allCount counts activated instances across the class. curCount walks from 0 to allCount - 1
    /// over their process calls.
    /// </summary>
    private static int allCount = 0;
    private static int curCount = 0;

    public override void activate()
    {
        base.activate();
        allCount++;
    }

    public override void release()
    {
        if ( !isReleased() )
        {
            base.release();
            if ( isActivated() )
            {
                allCount--;
                // Keeps curCount within the smaller range after a tower leaves.
                if ( curCount > 0 )
                    curCount--;
            }
        }
    }

    public override void process()
    {
        base.process();

        // With three towers, curCount goes 0, 1, 2 and then wraps. resetCalcedCreeps therefore
        // runs on every third call, at the start of each round.
        if ( curCount == 0 )
            getQueueGraph().resetCalcedCreeps();

        curCount++;
        if ( curCount >= allCount )
            curCount = 0;
        
        if ( !isBlocked() )
        {
            reloadTime += Timer.delta * getAccelAura();
            if ( reloadTime >= reloadMaxTime )
            {
                reloadTime = reloadTime % reloadMaxTime;
                if ( reloadTime < 0f )
                    reloadTime += reloadMaxTime;

                // A tower target is always queried again. A creep target is kept while it is alive
                // and not released.
                if ( outTower != null || outCreep == null || outCreep.isDied() || outCreep.isReleased() )
                    getQueueGraph().findTarget( this, out outCreep, out outTower );

                if ( outCreep != null || outTower != null )
                {
                    if ( outCreep != null )
                        targetPosite = outCreep.getPosite();
                    else if ( outTower != null )
                        targetPosite = outTower.getPosite();

                    setAnimSpeed( atackAnimSpeed );
                    if ( outCreep != null )
                        rotateAnim( attackAnimIndex, Utils.calcAngleDeg( getPosite2(), outCreep.getPosite2() ) );
                    else
                        rotateAnim( attackAnimIndex, Utils.calcAngleDeg( getPosite2(), outTower.getPosite2() ) );

                    setAnimFrame( 0 );
                    playAnim( false );
                    atackLeftTime = getData< CQueueActiveTowerData >().atackFrame * getAnimTime( getCurAnim() );
                    // If the previous throw never reached its frame, the shell is thrown now,
                    // before the new animation's countdown takes over.
                    if ( state == E_STATE.ATACK )
                        makeAtack();
                    state = E_STATE.ATACK;
                }
                else
                {
                    // No target was found, so the next query comes half a second later.
                    reloadTime = Mathf.Max( reloadMaxTime - 0.5f, 0 );
                }
            }

            // This is not an else branch, so the countdown also runs on the same frame a throw
            // starts.
            if ( state == E_STATE.ATACK )
            {
                atackLeftTime -= Timer.delta;
                if ( atackLeftTime <= 0f )
                    makeAtack();
            }
            else if ( state == E_STATE.POST_ATACK )
            {
                // Waits for the throw animation to stop before returning to the idle pose.
                if ( !isAnimPlaying() )
                {
                    makeStay();
                    state = E_STATE.NONE;
                }
            }
        }
    }

    /// <summary>
    /// The field order here must match loadFromStream. -1 means no live target.
    /// </summary>
    public override void saveToStream( BinaryWriter bin, bool editorSave )
    {
        base.saveToStream( bin, editorSave );
        saveAnimate( bin, editorSave );
        bin.Write( reloadTime );
        
        bin.Write( ( int )state );
        bin.Write( atackLeftTime );

        if ( outTower != null && !outTower.isReleased() )
            bin.Write( outTower.getId() );
        else
            bin.Write( -1 );

        if ( outCreep != null && !outCreep.isReleased() && !outCreep.isDied() )
            bin.Write( outCreep.getId() );
        else
            bin.Write( -1 );
    }

    public override void loadFromStream( BinaryReader bin, int version )
    {
        base.loadFromStream( bin, version );
        loadAnimate( bin, version );
        reloadTime = bin.ReadSingle();

        state = ( E_STATE )bin.ReadInt32();
        atackLeftTime = bin.ReadSingle();

        // Only ids are read here. postLoad turns them into references and reports any that cannot
        // be found.
        outTowerId = bin.ReadInt32();
        outCreepId = bin.ReadInt32();
    }

    public override void postLoad()
    {
        base.postLoad();
        if ( outTowerId >= 0 )
        {
            outTower = ( CQueuePassiveTower )getLevel().findParty( E_PARTY.TOWER, outTowerId );
            if ( outTower == null )
                error( "tower not found" );
        }

        if ( outCreepId >= 0 )
        {
            outCreep = ( CCreep )getLevel().findParty( E_PARTY.CREEP, outCreepId );
            if ( outCreep == null )
                error( "creep not found" );
        }
    }

    protected override void onChangeAccelAura( float newAccelAura )
    {
        // The speed is the aura times the throw animation's total time divided by the shell
        // reload, floored at 1. For example, 1.2 s of animation with a 0.8 s reload at aura 1
        // gives 1.5, while a 0.5 s animation stays at 1.
        atackAnimSpeed = newAccelAura * getAnimSumTime( getData< CQueueActiveTowerData >().atackAnimFront ) / 
            ( ( CShellData )DB.getData( getData< CQueueActiveTowerData >().shellData ) ).reloadTime;
        if ( atackAnimSpeed <= 1f )
            atackAnimSpeed = 1f;
    }


    protected override void onDisable()
    {
        base.onDisable();
        // After being re-enabled, the tower waits a full reload before throwing.
        reloadTime = 0f;
    }

    private void makeAtack()
    {
        // The target stored at reload may have died, been released or left realRadius during the
        // animation. Only then is the graph queried again.
        if ( outCreep != null && ( outCreep.isReleased() || outCreep.isDied() || ( outCreep.getPosite2() - getPosite2() ).magnitude > realRadius )
            || outTower != null && outTower.isReleased() )
        {
            CQueuePassiveTower newOutTower;
            CCreep newOutCreep;
            getQueueGraph().findTarget( this, out newOutCreep, out newOutTower ); //! здесь целей для атаки не существует и нам приходится искать новые.
            outCreep = newOutCreep;
            outTower = newOutTower;
            if ( outCreep != null )
                targetPosite = outCreep.getPosite();
            else if ( outTower != null )
                targetPosite = outTower.getPosite();
        }

        Fwk.getSndMgr().playSound( DB.THROW_SND );

        CQueueShell newShell = new CQueueShell( getLevel(), getData< CQueueActiveTowerData >().shellData );

        int frame;
        // Facing angles in [90, 270) use the front spawn frame, and all other angles use the back
        // one.
        if ( getAnimAngle() >= 90f && getAnimAngle() < 270f )
            frame = getData< CQueueActiveTowerData >().positeFrameFront;
        else
            frame = getData< CQueueActiveTowerData >().positeFrameBack;
        
        // The shell starts at the chosen frame's minimum X and Y offset from the tower, with frame
        // Y placed on the Z axis.
        newShell.setPosite( getPosite() + new Vector3( getFrameMinX( frame ), 0, getFrameMinY( frame ) ) );
        
        if ( outCreep != null )
            newShell.setTarget( outCreep );
        else if ( outTower != null )
            newShell.setTarget( outTower );
        else
            newShell.setTarget( targetPosite );

        newShell.setTower( this );
        newShell.activate();
        state = E_STATE.POST_ATACK;
    }
}
