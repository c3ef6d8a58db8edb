/*
 * Runs a cheering tower that, every half second while not blocked, passes an aura factor to every
 * creep in range and keeps looping randomly chosen poses. All activated cheer towers share one
 * static list, and only the tower at its head counts down to and plays the cheer sound, so at most
 * one instance drives that sound at a time. Pausing pauses the sound this tower started, and
 * unpausing resumes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCheerTower : CBlockTower
{
    private float reloadTime;
    private float soundTime;
    private CSound sound;

    public CCheerTower( CLevel _level, string _dataName ) : base( _level, _dataName )
    {
        // A random start in [0, 0.5) makes the first aura pulse come within half a second.
        reloadTime = Rand.getFloat( 0f, 0.5f );
        soundTime = Rand.getFloat( 3f, 5f );
        playRandomAnim();
    }

    /// <summary>
    /// Shared by every instance: activate adds to it and release removes from it, so its first node
    /// decides which tower plays the cheer sound.
    /// </summary>
    private static readonly LinkedList< CTower > cheers = new LinkedList< CTower >();
    public override void activate()
    {
        base.activate();
        cheers.AddLast( this );
    }

    public override void release()
    {
        if ( !isReleased() )
        {
            base.release();
            if ( isActivated() )
                cheers.Remove( this );
        }
    }

    public override void pauseOn()
    {
        base.pauseOn();
        if ( sound != null && sound.isPlaying() )
            sound.pause();
    }

    public override void pauseOff()
    {
        base.pauseOff();
        if ( sound != null && sound.isPaused() )
            sound.resume();
    }

    public override void process()
    {
        base.process();
        if ( !isBlocked() )
        {
            if ( cheers.Count > 0 && cheers.First.Value == this )
            {
                // The gap timer runs only while no sound from this tower is playing. When the head
                // tower is released, the next tower in the list takes over.
                if ( sound == null || !sound.isPlaying() )
                {
                    soundTime -= Timer.delta;
                    if ( soundTime <= 0 )
                    {
                        sound = Fwk.getSndMgr().playSound( DB.CHEER_SND );
                        soundTime = Rand.getFloat( 3f, 5f );
                    }
                }
            }

            reloadTime += Timer.delta;

            if ( reloadTime >= 0.5f )
            {
                // Keeps the overshoot so pulses stay on a 0.5 s grid, e.g. 0.62 becomes 0.12.
                reloadTime = reloadTime % 0.5f;
                if ( reloadTime < 0f )
                    reloadTime += 0.5f;
                // Each creep gets the inverse of the data aura, e.g. aura 2 passes 0.5 to
                // freezeAura.
                float speedKoef = 1f / getData< CCheerTowerData >().aura;

                var creeps = getLevel().getGrid().findAllTargets( getData< CCheerTowerData >().radius, new CFindCreep( getPosite2() ) );

                for ( var curNode = creeps.First; curNode != null; curNode = curNode.Next )
                    ( ( CCreep )curNode.Value ).freezeAura( speedKoef );
            }

            if ( isAnimEnded() )
                playRandomAnim();
        }
    }

    private void playRandomAnim()
    {
        // A non-negative third pose index enables three poses. Index 0 or 1 picks pose 1 or 2, and
        // anything else picks pose 3. Otherwise a coin flip chooses between the first two.
        if ( getData< CCheerTowerData >().poserAnim3 >= 0 )
        {
            int randomIndex = Rand.getUInt( 3 );
            if ( randomIndex == 0 )
                setAnim( getData< CCheerTowerData >().poserAnim1 );
            else if ( randomIndex == 1 )
                setAnim( getData< CCheerTowerData >().poserAnim2 );
            else
                setAnim( getData< CCheerTowerData >().poserAnim3 );
        }
        else if ( Rand.getBool() )
            setAnim( getData< CCheerTowerData >().poserAnim1 );
        else
            setAnim( getData< CCheerTowerData >().poserAnim2 );

        // Data named cheer_tower2 is never mirrored. Any other data is mirrored on a coin flip.
        if ( getDataName() == "cheer_tower2" )
            setTransform( E_TRANSFORM.NONE );
        else if ( Rand.getBool() )
            setTransform( E_TRANSFORM.NONE);
        else
            setTransform( E_TRANSFORM.MIRROR );
        
        playAnim();
    }
}
