/*
 * Meteor that falls from a height with a fixed slanted velocity and explodes on a target point.
 * run picks the target and the start point, and process moves the meteor until z reaches zero. It
 * then plays the explosion anim and releases the object when that ends. Only a special meteor hits
 * creeps: those within the radius are killed with BOOM, and bosses take the damage instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMeteor : CParty
{
  
  private const float HEIGHT_960 = 640;
  private const float DELTA_HEIGHT_KOEF = 0.4f;
  private const float SPEED_Z_960 = -800;
  private const float SPEED_X_960 = -340.42554f;

  private enum E_STATE
    {
      NONE,
      MOVE,
      EXPLODE
    };

   private bool special;
  private float damage;
  private E_STATE state;
  private float radius;
  private Vector2 target;

  public CMeteor(CLevel _level, string _dataName) : base(_level, DB.BONUSES_BIN, DB.BONUSES_PNG)
  {
    setGraphics(getLevel().getFrontGraphics());
    setAnim(0);
    playAnim(true);
  }
  
  public void run(Vector2 posite, float _radius, float _damage, bool _special, bool maxi)
  {
    state = E_STATE.MOVE;
    radius = _radius;
    special = _special;
    damage = _damage;

    float deltaHeight;
    if (special) {
      // A special meteor lands exactly on posite. Without maxi it starts 256 scaled units higher.
      target = posite;
      if (maxi) {
      deltaHeight = HEIGHT_960 * DB.getKoef();
      } else {
      deltaHeight = HEIGHT_960 * DB.getKoef() + 256 * DB.getKoef();
      }
    } else {
      deltaHeight = HEIGHT_960 * DB.getKoef() + Rand.getFloat(0, 256 * DB.getKoef());
      float angle = Rand.getFloat(0, 2 * Mathf.PI);
      // A non-special meteor lands at a random point within radius hex lengths of posite, from a
      // random extra height.
      float dist = Rand.getFloat(0, getLevel().getGrid().getHexLength() * radius);
      target.x = posite.x + dist * Mathf.Cos(angle);
      target.y = posite.y + dist * Mathf.Sin(angle);
    }
    // The starting x is offset so that the constant velocity brings x to target.x just as z
    // reaches 0. At scale 1 and height 640, deltaX is 272.34, and the 0.8 second fall moves x back
    // by the same amount.
    float deltaX = SPEED_X_960 * DB.getKoef() * deltaHeight / (SPEED_Z_960 * DB.getKoef());
    setPosite(target.x + deltaX,
              target.y,
              deltaHeight);
  }

  public override void process()
  {
    base.process();
    if (state == E_STATE.MOVE) {
      setPositeX(getPositeX() + SPEED_X_960 * DB.getKoef() * Timer.delta);
      setPositeZ(getPositeZ() + SPEED_Z_960 * DB.getKoef() * Timer.delta);
      if (getPositeZ() <= 0) {
        state = E_STATE.EXPLODE;
        setAnim(1);
        playAnim(false);
        // Snaps x onto target.x, since the last frame step can overshoot it.
        setPositeX(target.x);
        if (special) {
          LinkedListNode<IGridParty> node = getLevel().getGrid().findAllTargets(radius, new CFindCreep(getPosite2())).First;
          while (node != null) {
            if (((CCreep)(node.Value)).isBoss()) {
              ((CCreep)(node.Value)).attack(damage, null);
            } else {
              ((CCreep)(node.Value)).die(E_DEATH.BOOM);
            }
            node = node.Next;
          }
        }
      }
    } else if (state == E_STATE.EXPLODE) {
      if (isAnimEnded()) {
        release();
        state = E_STATE.NONE;
      }      
    }
  }
  
};
