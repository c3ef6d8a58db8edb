/*
 * Creep that can jump over a hex. When its next path hex is two steps away in one direction, or
 * can only be reached between two blocked neighbours, onTarget starts a jump instead of a normal
 * move. process then waits for startJumpFrame, slides the creep to the target over the frames up
 * to endJumpFrame, and when the animation ends returns to the move animation and picks the next
 * step.
 */
using UnityEngine;

public class CJumpCreep : CKickCreep
{
  
  private enum E_JUMP_STATE
    {
      WAIT_START,
      WAIT_END,
      WAIT_MOVE
    };

  private float jumpTime;
  private float sumJumpTime;
  private int jumpAnimIndex;
  private Vector2 jumpStart;
  private E_JUMP_STATE jumpState;

  public CJumpCreep(CLevel _level, string dataName) : base(_level, dataName)
  {
    jumpAnimIndex = addAnimFBRL(getData<CJumpCreepData>().jumpAnimFront,
                                getData<CJumpCreepData>().jumpAnimBack,
                                getData<CJumpCreepData>().jumpAnimRight,
                                getData<CJumpCreepData>().jumpAnimLeft
                                );
  }
  
  public override void process()
  {
    base.process();
    if (state == E_STATE.JUMP) {
      if (jumpState == E_JUMP_STATE.WAIT_START) {
        if (getCurAnimFrame() >= getData<CJumpCreepData>().startJumpFrame) {
          jumpState = E_JUMP_STATE.WAIT_END;
          // Flight time is getAnimTime of the current anim times the frame count from
          // startJumpFrame to endJumpFrame, divided by getAnimSpeed. A value of 0.1, frames 2 to 6
          // and speed 2 give 0.2 seconds.
          jumpTime = getAnimTime(getCurAnim()) * (getData<CJumpCreepData>().endJumpFrame - getData<CJumpCreepData>().startJumpFrame) / getAnimSpeed();
          sumJumpTime = jumpTime;
          // Assigning to a Vector2 keeps only x and y.
          jumpStart = getPosite();
        }
      } else if (jumpState == E_JUMP_STATE.WAIT_END) {
        jumpTime -= Timer.delta;
        if (jumpTime <= 0) {
          jumpState = E_JUMP_STATE.WAIT_MOVE;
          setPosite(targetPosite);
        } else {
          // A linear move: at half the flight time the creep is halfway between jumpStart and
          // targetPosite.
          setPosite2(jumpStart + (targetPosite - jumpStart) * (1 - jumpTime / sumJumpTime));
        }
      } else if (jumpState == E_JUMP_STATE.WAIT_MOVE) {
        if (isAnimEnded()) {
          if (!isReleased()) {
            rotateAnim(moveAnimIndex);
            // onTarget may start another jump straight away.
            onTarget();
          }
        }
      }
    }
  }

  public override bool attack(float damage, CShell shell)
  {
    if (state == E_STATE.JUMP) {
      // During a jump, CArcShell and CBowlingShell miss outright and all other damage is cut to a
      // third. The exact type is compared, so subclasses of these shells are not excluded.
      if (shell != null && (shell.GetType() == typeof(CArcShell) || 
          shell.GetType() == typeof(CBowlingShell))) {
        return false;
      }
      return base.attack(damage / 3, shell);
    } else {
      return base.attack(damage, shell);
    }
  }

  public override E_SEARCH getSearch()
  {
    return E_SEARCH.JUMPS;
  }
  
  protected override void onTarget()
  {
    bool closeHex = false;
    for (int i = 0; i < 6; i++) {
      if (getHex().getNeight(i).getNeight(i) == path.First.Value) {
        closeHex = true;
        break;
      }
    }
    if (!closeHex) {
      // j is the direction next to i. A hop between two directions counts only when both hexes in
      // between are blocked.
      for (int i = 0, j; i < 6; i++) {
        j = (i + 1) % 6;
        if (getHex().getNeight(i).getNeight(j) == path.First.Value) {
          if (getLevel().getGraph().isBlocked(getHex().getNeight(i))) {
            if (getLevel().getGraph().isBlocked(getHex().getNeight(j))) {
              closeHex = true;
              break;
            }
          }
        }
      }
    }
    if (closeHex) {
      jumpState = E_JUMP_STATE.WAIT_START;
      targetPosite = getGrid().fromHex(path.First.Value);
      state = E_STATE.JUMP;
      rotateAnim(jumpAnimIndex, Utils.calcAngleDeg(getPosite2(), targetPosite));
      playAnim();
      // Removed here because the jump itself reaches that hex.
      path.RemoveFirst();
    } else {
      base.onTarget();
    }
  }
 
}
