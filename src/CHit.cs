/*
 * Hit effect that plays the data's anim, optionally at a random rotation, and releases itself when
 * the animation ends.
 */
using UnityEngine;

public class CHit : CParty
{

  public CHit(CLevel _level, string _dataName) : base(_level, _dataName)
  {
    setGraphics(_level.getFrontGraphics());
    setAnim(getData<CHitData>().anim);
    playAnim();
    if (getData<CHitData>().rotate) {
      setRotate2(Rand.getFloat(0, 360));
    }
  }
  
  public void setTarget(CCreep creep)
  {
    // Picks a random point in the middle 40% of the creep's box in x and z, with y one unit less
    // than the creep's.
    setPosite(creep.getPositeX() + creep.getMinX() + creep.getSizeX() * 0.3f + Rand.getFloat(0, creep.getSizeX() * 0.4f), 
              creep.getPositeY() - 1,
              creep.getPositeZ() + creep.getMinY() + creep.getSizeY() * 0.3f + Rand.getFloat(0, creep.getSizeY() * 0.4f));
  }

  public override void process()
   {
     base.process();
     if (isAnimEnded()) {
       release();
     }
   }
  
};
