/*
 * Runs a passive queue tower that catches shells thrown at it and passes them on. willTargeting is
 * called for a shell headed here. It counts shells against a per-second capacity, marks extras as
 * cracked, and schedules a catch animation timed for the arrival. takeShell stores the arrived
 * shell and picks a random fallback point. process then starts any due animations and re-throws
 * one held shell per frame, upgraded, at a creep or tower from the queue graph or at that point.
 * Overlapping catches show a separate spinning sprite instead of the tower's own animation.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class CQueuePassiveTower : CQueueTower
{
    private enum E_STATE
    {
        FREE,
        ATACK,
        ANGRY
    }

    /// <summary>
    /// One scheduled catch animation. angry selects the spinning sprite, leftTime counts down to
    /// its start, and animSpeed applies to the directional animation.
    /// </summary>
    private class CStateData
    {
        public bool angry;
        public float leftTime;
        public float animSpeed;

        public CStateData( bool _angry, float _leftTime, float _animSpeed )
        {
            angry = _angry;
            leftTime = _leftTime;
            animSpeed = _animSpeed;
        }
    }

    private CSprite rotater;

    public CQueuePassiveTower( CLevel _level, string dataName ) : base( _level, dataName )
    {
        // The spinning sprite shown during overlapping catches, drawn on the level's front
        // graphics.
        rotater = new CSprite( DB.ROTATER_BIN, DB.ROTATER_PNG );
        rotater.setAnim( 0 );
        rotater.setGraphics( _level.getFrontGraphics() );

        shells = new LinkedList< CQueueShell >();
        willShells = new LinkedList< CQueueShell >();
        atacks = new LinkedList< CStateData >();
        attackAnimIndex = addAnimFB( getData< CQueuePassiveTowerData >().atackAnimFront, getData< CQueuePassiveTowerData >().atackAnimBack );
    }

    public override void release()
    {
        if ( !isReleased() )
        {
            base.release();
            rotater.release();
            // Held shells are owned by the tower until thrown, so they are released along with it.
            while ( shells.First != null )
            {
                shells.First.Value.release();
                shells.RemoveFirst();
            }
        }
    }

    /// <summary>
    /// Scales the damage multiplier down when a shell's getPassivesCount is above 1.
    /// </summary>
    private const float EQUAL_DOWN_MULTIPLY = 0.9f;

    /// <summary>
    /// shells holds caught shells waiting to be thrown. willShells holds shells still flying toward
    /// this tower.
    /// </summary>
    private LinkedList< CQueueShell > shells;
    private LinkedList< CQueueShell > willShells;

    private LinkedList< CStateData > atacks;

    /// <summary>
    /// Filled by loadFromStream, turned into shells in postLoad, then cleared.
    /// </summary>
    private int[] shellsIds;

    private Vector2 lastTarget;

    private int attackAnimIndex;


    /// <summary>
    /// sumShellsCount counts shells announced and thrown in the current window. sumTakeTime
    /// restarts that window about once a second.
    /// </summary>
    private float sumTakeTime;
    private int sumShellsCount;

    private bool multiAttack;


    public override void process()
    {
        base.process();
        if ( multiAttack )
            rotater.process();
        if ( !isBlocked() )
        {
            LinkedListNode< CStateData > curAtack = atacks.First;
            bool angleFound = false;
            float angle = 0f;
            sumTakeTime += Timer.delta;
            if ( sumTakeTime >= 1f )
            {
                sumTakeTime = 0f;
                sumShellsCount = 0;
            }

            while ( curAtack != null )
            {
                curAtack.Value.leftTime -= Timer.delta;
                if ( curAtack.Value.leftTime <= 0f )
                {
                    // The target angle is computed at most once per frame and shared by every
                    // entry that comes due in it.
                    if ( !angleFound )
                    {
                        angleFound = true;

                        CQueuePassiveTower towerTarg;
                        CCreep creepTarg;
                        getQueueGraph().findTarget( this, out creepTarg, out towerTarg );
                        if ( creepTarg != null )
                            angle = Utils.calcAngleDeg( getPosite2(), creepTarg.getPosite2() );
                        else if ( towerTarg != null )
                            angle = Utils.calcAngleDeg( getPosite2(), towerTarg.getPosite2() );
                        else
                            angle = Utils.calcAngleDeg( getPosite2(), lastTarget );
                    }
                    // Overlapping catches spin the rotater sprite instead of rotating the tower's
                    // own animation.
                    if ( curAtack.Value.angry )
                    {
                        Fwk.getSndMgr().playSound( DB.PASSIVE_MULTI_SND );
                        multiAttack = true;
                        rotater.setAnimFrame( 0 );
                        rotater.playAnim( false );
                    }
                    else
                    {
                        Fwk.getSndMgr().playSound( DB.PASSIVE_SND );
                        multiAttack = false;
                        rotateAnim( attackAnimIndex, angle );
                        setAnimFrame( 0 );
                        setAnimSpeed( curAtack.Value.animSpeed );
                        playAnim( false );
                    }

                    // The next node is read before Remove detaches the current one.
                    LinkedListNode< CStateData > nextNode = curAtack.Next;
                    atacks.Remove( curAtack );
                    curAtack = nextNode;
                }
                else
                {
                    curAtack = curAtack.Next;
                }
            }

            if ( shells.Count > 0 )
            {
                // Only the head shell is thrown each frame. For example, a multiplier of 1.5
                // becomes 1.35 when getPassivesCount is above 1.
                float dam = getData< CQueuePassiveTowerData >().damageMultiplier;
                if ( shells.First.Value.getPassivesCount() > 1 )
                    dam *= EQUAL_DOWN_MULTIPLY;
                shells.First.Value.upgrade( getData< CQueuePassiveTowerData >().speedMultiplier, 
                    dam, shells.First.Value.getData< CQueueShellData >().maxDamage );

                // The spawn frame follows the animation now playing. Anything other than the two
                // directional attack animations uses the multi frame.
                int frame;
                if ( getCurAnim() == getData< CQueuePassiveTowerData >().atackAnimFront )
                    frame = getData< CQueuePassiveTowerData >().positeFrameFront;
                else if ( getCurAnim() == getData< CQueuePassiveTowerData >().atackAnimBack )
                    frame = getData< CQueuePassiveTowerData >().positeFrameBack;
                else
                    frame = getData< CQueuePassiveTowerData >().positeFrameMulti;

                shells.First.Value.setPosite( getPosite() + new Vector3( getFrameMinX( frame ), 0, getFrameMinY( frame ) ) );
                sumShellsCount++;

                CQueuePassiveTower outTower;
                CCreep outCreep;

                // A cracked shell skips the graph query and flies to lastTarget.
                if ( shells.First.Value.isCracked() )
                {
                    outTower = null;
                    outCreep = null;
                }
                else
                {
                    getQueueGraph().findTarget( this, out outCreep, out outTower );
                }
                if ( outCreep != null )
                {
                    Fwk.getSndMgr().playSound( DB.THROW_SND );
                    shells.First.Value.setTarget( outCreep );
                }
                else if ( outTower != null )
                {
                    Fwk.getSndMgr().playSound( DB.THROW_SND );
                    shells.First.Value.setTarget( outTower );
                }
                else
                {
                    shells.First.Value.setTarget( lastTarget );
                }

                shells.RemoveFirst();
            }

            if ( multiAttack && rotater.isAnimEnded() )
                multiAttack = false;

            // The idle pose returns only after both the directional animation and the spinning
            // sprite have finished.
            if ( !isAnimPlaying() && !multiAttack )
                makeStay();
        }
    }

    public override void draw()
    {
        if ( multiAttack )
            rotater.draw();
        else
            base.draw();
    }

    public void takeShell( CQueueShell shell )
    {
        // lastTarget lies at a random angle, at a distance between half and all of the data radius
        // in hex lengths. For example, radius 4 with hex length 10 gives 20 to 40 units from the
        // tower.
        float angle = Rand.getFloat( 0, 2f * Mathf.PI );
        float dist = Rand.getFloat( getData< CQueuePassiveTowerData >().radius * 0.5f, getData< CQueuePassiveTowerData >().radius ) *
            getGrid().getHexLength();

        lastTarget.x = getPositeX() + dist * Mathf.Cos( angle );
        lastTarget.y = getPositeY() + dist * Mathf.Sin( angle );

        shells.AddLast( shell );
        willShells.Remove( shell );
    }

    public void willTargeting ( CQueueShell shell )
    {
        willShells.AddLast( shell );

        sumShellsCount++;
        // Going over capacity within the window marks the shell cracked, so it is later thrown at
        // lastTarget without a query.
        if ( sumShellsCount > getData< CQueuePassiveTowerData >().capacity )
            shell.markCrack();

        // Timing always uses the back attack animation and the data attack frame.
        int animIndex = getData< CQueuePassiveTowerData >().atackAnimBack;
        int frame = getData< CQueuePassiveTowerData >().atackFrame;

        // While a catch is already showing, the new one is angry, at speed 1, and starts one
        // getAnimTime before arrival.
        if ( multiAttack || getCurAnim() == getData< CQueuePassiveTowerData >().atackAnimBack || 
            getCurAnim() == getData< CQueuePassiveTowerData >().atackAnimFront )
        {
            atacks.AddLast( new CStateData( true, shell.calcMoveTime() - getAnimTime( animIndex ) * 1f, 1f ) );
        }
        else
        {
            if ( atacks.Count == 0 )
            {
                // The first pending catch plays at double speed, starting attack-frame times
                // getAnimTime before arrival.
                atacks.AddLast( new CStateData( false, shell.calcMoveTime() - getAnimTime( animIndex ) * frame, 
                    2f ) );
            }
            else
            {
                // fullTime is when the last queued animation would end. For example, leftTime 0.3
                // with 0.6 s in total at speed 2 gives 0.6. A new start of 0.5 falls before that,
                // so the new catch becomes angry.
                float fullTime = ( atacks.Last.Value.leftTime + getAnimSumTime( animIndex ) / atacks.Last.Value.animSpeed );
                float startTime = shell.calcMoveTime() - getAnimTime( animIndex ) * frame;

                if ( startTime < fullTime )
                {
                    atacks.AddLast( new CStateData( true, shell.calcMoveTime() - getAnimTime( animIndex ) * 1f, 1f ) );
                }
                else
                {
                    atacks.AddLast( new CStateData( false, shell.calcMoveTime() - getAnimTime( animIndex ) * frame, 1f ) );
                }
            }
        }
    }

    public override void saveToStream( BinaryWriter bin, bool editorSave )
    {
        base.saveToStream( bin, editorSave );
        saveAnimate( bin, editorSave );
        if ( !editorSave )
        {
            bin.Write( shells.Count );
            for ( var curShell = shells.First; curShell != null; curShell = curShell.Next )
                bin.Write( curShell.Value.getId() );
        }
        else
            bin.Write( 0 ); //! в эдиторе не сохраняем снаряды

        Utils.writeVector2( bin, lastTarget );

        bin.Write( atacks.Count );
        for ( var curAtack = atacks.First; curAtack != null; curAtack = curAtack.Next )
        {
            bin.Write( curAtack.Value.angry );
            bin.Write( curAtack.Value.leftTime );
            bin.Write( curAtack.Value.animSpeed );
        }
    }

    public override void loadFromStream( BinaryReader bin, int version )
    {
        base.loadFromStream( bin, version );
        loadAnimate( bin, version );

        shellsIds = new int[ bin.ReadInt32() ];
        for ( int i = 0; i < shellsIds.Length; i++ )
            shellsIds[ i ] = bin.ReadInt32();


        // Streams older than version 7 carry no lastTarget or pending catches, so those keep their
        // constructed values.
        if ( version >= 7 )
        {
            lastTarget = Utils.readVector2( bin );
            var countAtacks = bin.ReadInt32();
            for ( int i = 0; i < countAtacks; i++ )
            {
                atacks.AddLast( new CStateData(
                    bin.ReadBoolean(),
                    bin.ReadSingle(),
                    bin.ReadSingle()
                    ) );
            }
        }
    }

    public override void postLoad()
    {
        base.postLoad();
        // Shells already held at this point are reported and released before the saved ones are
        // restored.
        if ( shells.Count > 0 )
        {
            error( "shells count > 0" );
            while ( shells.First != null )
            {
                shells.First.Value.release();
                shells.RemoveFirst();
            }
        }

        for ( int i = 0; i < shellsIds.Length; i++ )
        {
            // Ids with no matching party are reported and dropped, so shells can end up shorter
            // than the saved count.
            shells.AddLast( ( CQueueShell )getLevel().findParty( shellsIds[ i ] ) );
            if ( shells.Last.Value == null )
            {
                error( "shell not found" );
                shells.RemoveLast();
            }
        }

        shellsIds = null;
    }

    public Vector3 getTakeDelta()
    {
        // The catch point offset is the sprite's centre X, with a depth halfway between the
        // minimum Y of the front and back spawn frames.
        int frameFront = getData< CQueuePassiveTowerData >().positeFrameFront;
        int frameBack = getData< CQueuePassiveTowerData >().positeFrameBack;
        return new Vector3( getCenterX(), 0, ( getFrameMinY( frameFront ) + getFrameMinY( frameBack ) ) / 2f );
    }

    protected override void onEnable()
    {
        base.onEnable();
        makeStay();

        multiAttack = false;
    }

    protected override void onDisable()
    {
        base.onDisable();
        while ( willShells.Count > 0 )
        {
            // Each shell still in flight is sent past the tower along its line of approach, 1.5
            // times Render.getHeight() beyond the tower's position.
            willShells.First.Value.setTarget( getPosite() + ( getPosite() - willShells.First.Value.getPosite() ).normalized * Render.getHeight() * 1.5f );
            willShells.RemoveFirst();
        }

        while ( shells.Count > 0 )
        {
            shells.First.Value.release();
            shells.RemoveFirst();
        }

        // Dropping pending catches keeps stale animations from starting after the tower is
        // re-enabled.
        atacks.Clear();
    }

    protected override void onChangePosite( ref Vector3 newPosite )
    {
        base.onChangePosite( ref newPosite );
        // rotater is assigned only after the base constructor returns, so it is null for any
        // position change made during base construction.
        if ( rotater != null )
            rotater.setPosite( newPosite );
    }
}
