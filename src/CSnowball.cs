/*
 * Snowball that drops onto a creep, follows it while falling and freezes it once the landing
 * animation ends. run starts it above the creep, and melt switches it to a fading frame on the
 * plain graphics.
 */
using UnityEngine;

public class CSnowball : CParty
{
  
  private const float SPEED_960 = 800;
  private const float HEIGHT_960 = 640;
  private const float MELT_APLHA_SPEED = 1;

  private enum E_STATE
    {
      MOVE,
      FALL,
      MELT
    };

  private E_STATE state;
  private CCreep target;
  private float freezeTime;
  
  public CSnowball(CLevel _level, string _dataName) : base(_level, DB.BONUSES_BIN, DB.BONUSES_PNG)
  {
    setGraphics(getLevel().getFrontGraphics());
    setFrame(11);
  }
  
  public void run(CCreep _target, float _freezeTime)
  {
    target = _target;
    state = E_STATE.MOVE;
    freezeTime = _freezeTime;
    // Starts between 640 and 960 scaled units above the creep.
    setPosite(target.getPositeX(), target.getPositeY() - 0.01f, 
              HEIGHT_960 * DB.getKoef() + Rand.getFloat(0, HEIGHT_960 * DB.getKoef() / 2));
  }
  
  public void melt()
  {
    state = E_STATE.MELT;
    setFrame(20);
    setGraphics(getLevel().getPlainGraphics());
  }
  
  public float getAddTime()
  {
    // Extra time: 1.2 plus the summed durations of anims 5 and 4.
    return 1.2f + getAnimSumTime(5) + getAnimSumTime(4);
  }
  
  public override void process()
  {
    base.process();
    if (state == E_STATE.MOVE) {
      setPosite(target.getPositeX(), target.getPositeY() - 0.01f, 
                getPositeZ() - SPEED_960 * DB.getKoef() * Timer.delta);
      if (getPositeZ() <= 0) {
        setPositeZ(0);
        state = E_STATE.FALL;
        setAnim(4);
        playAnim();
        target.willFreeze();
      }
    } else if (state == E_STATE.FALL) {
      // freezeTime keeps counting down while the landing anim plays, so the creep is frozen only
      // for the time that remains.
      freezeTime -= Timer.delta;
      if (isAnimEnded()) {
        target.freeze(freezeTime);
        release();
      }
    } else if (state == E_STATE.MELT) {
      // Alpha drops by 1 per second, so a fully opaque snowball fades out in one second.
      setAlpha(getAlpha() - Timer.delta * MELT_APLHA_SPEED);
      if (getAlpha() <= 0) {
        release();
      }
    }
  }
  
};
