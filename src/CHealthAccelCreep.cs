/*
 * Creep whose speed climbs from the data's speed to maxSpeed at accel per second, and drops back
 * to the start speed whenever onAttack runs. While it is below top speed, incoming damage is
 * divided by the data's defense.
 */
using UnityEngine;
using System.IO;

public class CHealthAccelCreep : CKickCreep
{

  private float speed;
  private float maxSpeed;
  private float minSpeed;
  private float accel;
  public CHealthAccelCreep(CLevel _level, string dataName) : base(_level, dataName)
  {
    minSpeed = getData<CAccelCreepData>().speed;
    maxSpeed = getData<CAccelCreepData>().maxSpeed;
    accel = getData<CAccelCreepData>().accel;
    speed = minSpeed;
  }

  public override void process()
  {
    if (speed < maxSpeed) {
      // With speed 1, maxSpeed 3 and accel 2, top speed is reached after one second and then
      // clamped.
      speed += accel * Timer.delta;
      if (speed > maxSpeed) {
        speed = maxSpeed;
      }
    }
    base.process();
  }

  public override bool attack(float damage, CShell shell)
  {
    if (speed < maxSpeed) {
      return base.attack(damage / getData<CAccelCreepData>().defense, shell);
    } else {
      return base.attack(damage, shell);
    }
  }

  public override void saveToStream(BinaryWriter bin, bool editorSave)
  {
    base.saveToStream(bin, editorSave);
    // Written after the base data, so loadFromStream must read it at the same point.
    bin.Write(speed);
  }

  public override void loadFromStream(BinaryReader bin, int version)
  {
    base.loadFromStream(bin, version);
    speed = bin.ReadSingle();
  }

  protected override float getSpeed()
  {
    return speed;
  }

  protected override void onAttack()
  {
    base.onAttack();
    speed = minSpeed;
  }

};
