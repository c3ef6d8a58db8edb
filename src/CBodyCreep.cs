/*
 * Creep that alternates between moving and posing on timers, taking reduced damage while posing.
 * The first move lasts a random time between half and all of moveTime, later moves the full
 * moveTime, and each pose lasts waitTime.
 */
using UnityEngine;


public class CBodyCreep : CKickCreep
{
    float leftTime;
    float waitArmor;
    int poseAnim1Index;
    int poseAnim2Index;
    public CBodyCreep(CLevel _level, string dataName) : base(_level, dataName)
    {
        leftTime = Rand.getFloat(getData<CBodyCreepData>().moveTime / 2, getData<CBodyCreepData>().moveTime);
        waitArmor = getData<CBodyCreepData>().waitArmor;
        poseAnim1Index = addAnimOne(getData<CBodyCreepData>().poserAnim1);
        poseAnim2Index = addAnimOne(getData<CBodyCreepData>().poserAnim2);
    }
    public override void process()
    {
        base.process();
        if (state == E_STATE.MOVE)
        {
            leftTime -= Timer.delta;
            if (leftTime <= 0)
            {
                state = E_STATE.POSING;
                leftTime = getData<CBodyCreepData>().waitTime;
                if (Rand.getBool())
                    rotateAnim(poseAnim1Index);
                else
                    rotateAnim(poseAnim2Index);
                playAnim();
            }
        }
        else if (state == E_STATE.POSING)
        {
            leftTime -= Timer.delta;
            if (leftTime <= 0)
            {
                state = E_STATE.MOVE;
                leftTime = getData<CBodyCreepData>().moveTime;
                rotateAnim(moveAnimIndex);
                playAnim(true);
            }
            else if (isAnimEnded())
            {
                // A new random pose starts each time the current pose animation ends, until
                // waitTime runs out.
                if (Rand.getBool())
                    rotateAnim(poseAnim1Index);
                else
                    rotateAnim(poseAnim2Index);
                playAnim();
            }
        }
    }
    public bool isPosing()
    {
        return state == E_STATE.POSING;
    }
    /// <summary>
    /// While posing, damage is cut by the waitArmor fraction before the base attack; e.g. waitArmor
    /// 0.25 turns 100 damage into 75.
    /// </summary>
    public override bool attack(float damage, CShell shell)
    {
        if (isPosing())
            damage -= damage*waitArmor;
        return base.attack(damage, shell);
    }

}
