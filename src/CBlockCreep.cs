/*
 * Creep that picks a tower as its victim, walks to it, and on reaching blocking range lunges at
 * it, blocks it for a set time and then vanishes. onFindPath chooses the victim and fills the
 * path, marking the tower so other blockers skip it; every path that drops the victim, and the end
 * of the lunge, clears that mark. process moves the creep from MOVE to BLOCK and then through the
 * E_BLOCK_STATE sub-states in order. Below 20% health the creep may switch to always targeting the
 * nearest tower.
 */
using System.Collections.Generic;
using UnityEngine;


public class CBlockCreep : CKickCreep
{
    /// <summary>
    /// Sub-states of BLOCK, passed in declared order: wait for the lunge start frame, lunge until
    /// the timer runs out, then wait for the animation to end before dying.
    /// </summary>
    enum E_BLOCK_STATE : int
    {
        WAIT_START,
        WAIT_END,
        WAIT_DIE
    }
    class CCandidate
    {
        public CTower tower;
        public float priority;

        public CCandidate(CTower _tower, float _priority)
        {
            tower = _tower;
            priority = _priority;
        }
    }
    /// <summary>
    /// Tower currently targeted; while set it carries a victim mark that must be cleared before it
    /// is dropped.
    /// </summary>
    CTower victim;
    /// <summary>
    /// Data radius and final distance scaled from hex units to world units by the grid hex length;
    /// the lunge covers their difference.
    /// </summary>
    float  realRadius;
    float realFinalDistance;
    int blockAnimIndex;
    int invisAnimIndex;
    E_BLOCK_STATE blockState;
    Vector2 blockPosite;
    float jumpTime;
    bool pushTower;
    float sumJumpTime;
    /// <summary>
    /// Set after the low-health coin flip so the flip happens once; findNear then makes each path
    /// search drop the victim and take the nearest tower.
    /// </summary>
    bool detectSwitchHP;
    bool findNear;
    /// <summary>
    /// Animation frame at which the tower is actually blocked, chosen from the approach angle.
    /// </summary>
    int pushFrame;

    public CBlockCreep(CLevel _level, string dataName) : base(_level, dataName)
    {
        realRadius = getData<CBlockCreepData>().radius * getLevel().getGrid().getHexLength();
        realFinalDistance= getData<CBlockCreepData>().finalDistance * getLevel().getGrid().getHexLength();
        blockAnimIndex = addAnimOneMirror(getData<CBlockCreepData>().blockAnim);
        invisAnimIndex = addAnimOneMirror(getData<CBlockCreepData>().invisAnim);
    }
    public override void release()
    {
        if (!isReleased())
        {
            base.release();
            if (victim != null)
                victim.unmarkVictim();
        }
    }
    protected override bool onFindPath()
    {
        path = new LinkedList<SHex>();
        // Drop the current victim if its tower is gone, is unreachable with this creep's own
        // search mode, or nearest-target mode is on; its mark is cleared first.
        if (victim != null && (victim.isReleased() || !getLevel().getGraph().calcPath(getHex(), victim.getHex(), path, getSearch())||findNear))
        {
            if (victim != null)
                victim.unmarkVictim();
            victim = null;
        }
        LinkedList<CTower> banneds = new LinkedList<CTower>();
        bool attended = false;
        if (victim == null)
        {
            // Up to three picks: the first two by weighted random choice unless findNear is set,
            // the last always the nearest tower; each tower without a path is banned from later
            // picks.
            const int ATTEMPTS = 3;
            for(int i=0;i< ATTEMPTS;i++)
            {
                if(findNear || i==ATTEMPTS-1)
                    victim = findNearVictim(banneds);
                else
                    victim = findVictim(banneds);
                if (victim == null)
                    break;
                // calcPath fills the shared path list; on success the tower is marked so other
                // blockers skip it.
                if (getLevel().getGraph().calcPath(getHex(), victim.getHex(), path, E_SEARCH.SIMPLE))
                {
                    victim.markAsVictim();
                    attended = true;
                    break;
                }
                banneds.AddLast(victim);
                victim = null;
            }
        }
        if (victim == null)
            return  getLevel().getGraph().calcPath(getHex(), getLevel().getTargetCupHex(), path, E_SEARCH.SIMPLE);
        // A newly chosen victim already has its path; a kept victim is routed again with simple
        // search, and if that fails it is released and the creep heads for the target cup.
        if (attended||(!attended && getLevel().getGraph().calcPath(getHex(), victim.getHex(), path, E_SEARCH.SIMPLE)))
            return true;
        victim.unmarkVictim();
        victim = null;
        return getLevel().getGraph().calcPath(getHex(), getLevel().getTargetCupHex(), path, E_SEARCH.SIMPLE);
     }

    public override void process()
    {
        base.process();
        if (state == E_STATE.MOVE)
        {
            // Runs once when health falls below 20%: half the time the creep switches to
            // nearest-tower targeting and restarts its movement.
            if (!detectSwitchHP && getPercentHp() < 0.2f)
            {
                
                detectSwitchHP = true;
                findNear = Rand.getBool();
                if (findNear)
                    restartMove();
            }
            if (victim != null)
            {
                if (victim.isReleased())
                    restartMove();
                else if ((victim.getPosite2() - getPosite2()).magnitude < realRadius)
                {
                    // Within realRadius of the victim: start the block animation and pick the push
                    // frame from the approach direction.
                    state = E_STATE.BLOCK;
                    rotateAnim(blockAnimIndex);
                    playAnim();
                    float angle = Utils.calcAngleDeg(getPosite2(), victim.getPosite2());
                    // Angles 60-120 and 240-300 use pushFrame2, 120-240 uses pushFrame3, the rest
                    // pushFrame1; e.g. 90 gives pushFrame2 and 200 gives pushFrame3.
                    if (angle >=60 && angle < 120 || angle >= 240 && angle < 300)
                    {
                        pushFrame = getData<CBlockCreepData>().pushFrame2;
                    }else if(angle>=120 && angle < 240)
                    {
                        pushFrame = getData<CBlockCreepData>().pushFrame3;
                    }
                    else 
                    {
                        pushFrame = getData<CBlockCreepData>().pushFrame1;
                    }
                }
            }
        }
        else if (state == E_STATE.BLOCK)
        {
            // If the tower disappears mid-block, reset the sub-state and push flag and go back to
            // moving.
            if (victim != null && victim.isReleased())
            {
                state = E_STATE.MOVE;
                blockState = E_BLOCK_STATE.WAIT_START;
                pushTower = false;
                restartMove();
            }
            else if(blockState==E_BLOCK_STATE.WAIT_START)
            {
                if (getCurAnimFrame() >= getData<CBlockCreepData>().startBlockFrame)
                {
                    blockState = E_BLOCK_STATE.WAIT_END;
                    // Lunge duration is the animation time times the frame span, divided by
                    // animation speed; e.g. 0.1 * (15 - 5) / 2 = 0.5. Total time and start
                    // position are kept for interpolation.
                    jumpTime = getAnimTime(getData<CBlockCreepData>().blockAnim) * (getData<CBlockCreepData>().endBlockFrame - getData<CBlockCreepData>().startBlockFrame) / getAnimSpeed();
                    sumJumpTime = jumpTime;
                    blockPosite = getPosite2();
                }
            }
            else if (blockState == E_BLOCK_STATE.WAIT_END)
            {
                jumpTime -= Timer.delta;
                if (jumpTime <= 0)
                {
                    blockState = E_BLOCK_STATE.WAIT_DIE;
                    // Snap to the end point, realRadius minus realFinalDistance from the lunge
                    // start toward the tower, then release the tower.
                    setPosite2(blockPosite + (victim.getPosite2() - blockPosite).normalized * (realRadius - realFinalDistance));
                    victim.unmarkVictim();
                    victim = null;
                }
                else
                {
                    // The block is applied once per lunge, at the push frame.
                    if(!pushTower && getCurAnimFrame() >= pushFrame)
                    {
                        pushTower = true;
                        if (!victim.isReleased())
                            victim.block(getData<CBlockCreepData>().blockTime);
                    }
                    // Linear move along the lunge: with radius 3 and final distance 1 the creep
                    // covers 2 units, being 1 unit along when half the time is left.
                    setPosite2(blockPosite + (victim.getPosite2() - blockPosite).normalized * (realRadius - realFinalDistance) * (1 - jumpTime / sumJumpTime));
                }
            }
             else if (blockState == E_BLOCK_STATE.WAIT_DIE)
            {
                // After the block animation ends the creep plays its invisible animation and dies
                // with the INVISIBLE death kind.
                if (isAnimEnded())
                {
                    rotateAnim(invisAnimIndex);
                    playAnim();
                    die(E_DEATH.INVISIBLE);
                    
                }
            }

        }
    }

    /// <summary>
    /// Returns the closest tower that is not blocked, not already a victim and not banned, or null
    /// when none qualifies.
    /// </summary>
    CTower findNearVictim(LinkedList<CTower> banneds)
    {
        LinkedListNode<IParty> towerNode = getLevel().getPartys(E_PARTY.TOWER).First;
        CTower bestTower = null;
        float dist = 0;
        float bestDist = 0;
        for (; towerNode != null; towerNode = towerNode.Next)
        {
            dist = (((CTower)towerNode.Value).getPosite2() - getPosite2()).magnitude;
            if (!((CTower)towerNode.Value).isBlocked() && !((CTower)towerNode.Value).isVictim())
                if (bestTower == null || dist < bestDist)
                    if (!banneds.Contains(((CTower)towerNode.Value)))
                    {
                        bestTower = (CTower)towerNode.Value;
                        bestDist = dist;
                    }
        }
        return bestTower;
    }

    /// <summary>
    /// Scores eligible towers by gold over distance, keeps those scoring at least half the best,
    /// and returns a random survivor, or null if none is eligible; e.g. scores 10, 6 and 4 give a
    /// cutoff of 5, leaving the first two.
    /// </summary>
    CTower findVictim(LinkedList<CTower> banneds)
    {
        LinkedListNode<IParty> towerNode = getLevel().getPartys(E_PARTY.TOWER).First;
        float dist=0;
        float maxPriority = 0;
        LinkedList<CCandidate> candidates = new LinkedList<CCandidate>();
        for (; towerNode != null; towerNode = towerNode.Next)
        {
            if (!((CTower)towerNode.Value).isBlocked() && !((CTower)towerNode.Value).isVictim() && 
                !banneds.Contains(((CTower)towerNode.Value)))
             {
                dist = (((CTower)towerNode.Value).getPosite2() - getPosite2()).magnitude;
                candidates.AddLast(new CCandidate(((CTower)towerNode.Value), ((CTower)towerNode.Value).getGold() / dist));
                if (candidates.Last.Value.priority > maxPriority)
                    maxPriority = candidates.Last.Value.priority;
            }
        }
        LinkedListNode<CCandidate> candidateNode;
        if (candidates.Count > 0)
        {
            maxPriority *= 0.5f;
            candidateNode = candidates.First;
            while (candidateNode != null)
            {
                if (candidateNode.Value.priority < maxPriority)
                {
                    // Next node is saved before removal so the walk can continue.
                    LinkedListNode<CCandidate> nextCandidate = candidateNode.Next;
                    candidates.Remove(candidateNode);
                    candidateNode = nextCandidate;
                }
                else
                    candidateNode = candidateNode.Next;
            }
        }
        
        if (candidates.Count > 0)
        {
            int index = 0;
            int randIndex = Rand.getUInt(candidates.Count);
            candidateNode = candidates.First;
            while (index < randIndex)
            {
                candidateNode = candidateNode.Next;
                index++;
            }
            return candidateNode.Value.tower;
        }
        return null;
	 }

}
