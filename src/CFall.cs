/*
 * Plays death-sheet anim 4 at 0.7 alpha on the front graphics, then releases itself when it ends.
 */
using UnityEngine;

public class CFall : CParty
{

  public CFall(CLevel _level, string _dataName) : base(_level, DB.DEATH_BIN, DB.DEATH_PNG)
  {
    setGraphics(getLevel().getFrontGraphics());
    setAnim(4);
    playAnim();
    setAlpha(0.7f);
  }

  public override void process()
  {
    base.process();
    if (isAnimEnded()) {
      release();
    }
  }
};
