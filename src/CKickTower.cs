/*
 * Runs a melee tower that waits out a reload, then searches for a creep in range, plays a
 * directional attack animation and, at the attack frame, either kills a kickable creep outright
 * (by electric shock or by kick) or deals data damage to it. A small state machine sequences the
 * poses. ATTACK counts down to the hit, and POST_ATTACK waits for the animation. RELOAD loops a
 * reload animation until a reload tick finds no target, which plays the end animation in
 * POST_RELOAD and then returns to WAIT and the idle pose.
 */
using UnityEngine;

public class CKickTower : CStayTower
{
    private enum E_STATE
    {
        WAIT,       // ждем - поза
        RELOAD,     // после маленького делея указываем кого будем бить
        ATTACK,     // ждем до кадра атаки
        POST_ATTACK, // делаем отбрасывание
        POST_RELOAD // снимаем оружие     , после начинаем по новой ждать
    }

    private E_STATE state;
    private float reloadTime;
    private float maxReloadTime;

    public CKickTower( CLevel _level, string dataName ) : base ( _level, dataName )
    {
        maxReloadTime = getData< CKickTowerData >().reloadTime;
        // Starts between half a second short of a reload and a full reload, so the first search
        // comes within half a second at aura 1.
        reloadTime = Rand.getFloat( Mathf.Max( maxReloadTime - 0.5f, 0 ), maxReloadTime );

        attackAnimIndex = addAnimFB( getData< CKickTowerData >().atackAnimFront, getData< CKickTowerData >().atackAnimBack );
        reloadAnimCircleIndex = addAnimOne( getData< CKickTowerData >().reloadAnimCircle );
        reloadAnimEndIndex = addAnimOne( getData< CKickTowerData >().reloadAnimEnd );

        // The data radius is counted in hexes for grid searches. This world-space copy is used to
        // check that a chosen target is still in reach.
        realRadius = getLevel().getGrid().getHexLength() * getData< CKickTowerData >().radius;
        state = E_STATE.WAIT;
    }

    private int attackAnimIndex;
    private int reloadAnimCircleIndex;
    private int reloadAnimEndIndex;
    
    private float attackLeftTime;
    
    CCreep target;

    private float realRadius;


    public override void process()
    {
        base.process();
        if ( !isBlocked() )
        {
            // The accel aura scales how fast the reload fills.
            reloadTime += Timer.delta * getAccelAura();
            if ( reloadTime >= maxReloadTime )
            {
                reloadTime = reloadTime % maxReloadTime;
                if ( reloadTime < 0f )
                    reloadTime += maxReloadTime;
                // A reload tick takes precedence over the state branches below, so a new swing can
                // restart one whose hit has not landed yet.
                target = ( CCreep )getGrid().findTarget( getData< CKickTowerData >().radius, new CFindCreep( getPosite2() ) );
                if ( target != null )
                {
                    rotateAnim( attackAnimIndex, Utils.calcAngleDeg( getPosite2(), target.getPosite2() ) );
                    setAnimFrame( 0 );
                    playAnim( false );
                    // The delay until the hit is the data attack frame times getAnimTime of the
                    // chosen animation, e.g. frame 4 with 0.1 gives 0.4 s.
                    attackLeftTime = getData< CKickTowerData >().attackFrame * getAnimTime( getCurAnim() );
                    state = E_STATE.ATTACK;
                }
                else
                {
                    // With no target, the next search comes 0.5 s later, e.g. a maxReloadTime of 2
                    // resets to 1.5.
                    reloadTime = Mathf.Max( maxReloadTime - 0.5f, 0 );
                    // Only a tower still looping its reload animation plays the end animation. A
                    // tower already in WAIT stays idle.
                    if ( state == E_STATE.RELOAD )
                    {
                        state = E_STATE.POST_RELOAD;
                        rotateAnim( reloadAnimEndIndex );
                        playAnim( false );
                    }
                }
            }
            else if ( state == E_STATE.ATTACK )
            {
                attackLeftTime -= Timer.delta;
                if ( attackLeftTime <= 0f )
                    makeAttack();
            }
            else if ( state == E_STATE.POST_ATTACK )
            {
                if ( isAnimEnded() )
                {
                    state = E_STATE.RELOAD;
                    rotateAnim( reloadAnimCircleIndex );
                    playAnim( true );
                }
            }
            else if ( state == E_STATE.POST_RELOAD )
            {
                if ( isAnimEnded() )
                {
                    state = E_STATE.WAIT;
                    makeStay();
                }
            }
        }
    }

    private void makeAttack()
    {
        state = E_STATE.POST_ATTACK;
        if ( target != null )
        {
            // The target picked at reload may have died, been released or walked outside
            // realRadius while the animation ran. In that case a fresh search replaces it.
            if ( target.isReleased() || target.isDied() || ( target.getPosite2() - getPosite2() ).magnitude > realRadius )
                target = ( CCreep )getGrid().findTarget( getData< CKickTowerData >().radius, new CFindCreep( getPosite2() ) );
        }

        if ( target != null )
        {
            if ( target.isKick() )
            {
                if ( getData< CKickTowerData >().electro )
                {
                    Fwk.getSndMgr().playSound( DB.ELECTRO_SND );
                    target.die(E_DEATH.ELECTRO);
                }
                else
                {
                    Fwk.getSndMgr().playSound( DB.KICK_SND );
                    target.die(E_DEATH.KICK);
                }
            }
            else
            {
                target.attack( getData< CKickTowerData >().damage, null );
            }

        }   
        else
        {
            // A swing that finds nobody refunds half a reload, so the next search comes sooner.
            reloadTime += maxReloadTime / 2f;
        }
    }
}
