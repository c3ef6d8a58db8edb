/*
 * Shows a gold amount as rising text with a coin sprite beside it, and credits that amount to the
 * level as soon as a target is set. setTarget places the text at the creep's or tower's screen
 * position, and activate adds it to the level once. Each process call moves it up, fades it over
 * the last HIDE_TIME seconds of UP_TIME and releases it at UP_TIME. onChangePosite keeps the one
 * or two coin sprites placed relative to the text, and release frees them too.
 */
using UnityEngine;
using System.IO;

public class CGoldEffect : CDynamicText, IParty
{
  
  private const float UP_TIME = 1.0f;
  private const float HIDE_TIME = 0.5f;

  private const float SPEED_960 = 40;


  private int id;
  private float sumTime;
  private CLevel level;
  private CSprite money;
  private CSprite money2;
  private bool activated;
  private string dataName;

 public CGoldEffect(CLevel _level,
                    string _dataName) : base(_level.getScene().getNumsFont2())
 {
   level = _level;
   id = level.generateId();
   dataName = _dataName;
   money = new CSprite("@x/gui/spectacle.bin", "@x/gui/spectacle.png");
   money.setAnim(1);
   money.setPositeZ(DB.LAYER_EFFECTS);
   money.playAnim(true);
   setPositeZ(DB.LAYER_EFFECTS);
   setColor(DB.GOLD_COLOR);
   setHorAlign(E_HALIGN.RIGHT);
 }

 /// <summary>
 /// The isReleased guard keeps a repeated release from freeing the coins twice.
 /// </summary>
 public override void release()
 {
   if (!isReleased()) {
     base.release();
     money.release();
     if (money2 != null) {
       money2.release();
     }
   }
 }

 public void setTarget(CCreep target)
 {
   // Anchored at the creep's main-frame center x and top y, then converted to screen coordinates
   // through the front graphics.
   setPosite2(MainCamera.toScreenCoords(level.getFrontGraphics(),
                                      target.getPosite2() +
                                      new Vector2(target.getFrameCenterX(target.getMainFrame()),
                                                  target.getFrameMaxY(target.getMainFrame()))));
   int add = target.getGold();
   // In rich mode the reward is doubled and a second coin is shown. Any earlier second coin is
   // released first, so repeated calls keep at most one.
   if (getLevel().getModesMgr().isRichEnabled()) {
     add *= 2;
     if (money2 != null) {
       money2.release();
     }
     money2 = new CSprite("@x/gui/spectacle.bin", "@x/gui/spectacle.png");
     money2.setAnim(money.getCurAnim());
     money2.setPositeZ(DB.LAYER_EFFECTS);
     money2.setAnimFrame(money.getCurAnimFrame());
     money2.setAnim(1);
     // The second coin starts at a random frame of anim 1, so it is usually out of step with the
     // first.
     money2.setAnimFrame(Rand.getUInt(money2.getCurAnimFramesCount()));
     money2.playAnim(true);
     money.setAnim(1);
     money.playAnim(true);
   }
   setText(add.ToString());
   level.changeGold(add);
 }

 public void setTarget(CTower target)
 {
   Vector2 posite = MainCamera.toScreenCoords(level.getFrontGraphics(), 
                                              target.getPosite2());
   posite.y += target.getMaxY();
   setPosite2(posite);
   // Half the tower's gold, using integer division: 15 gives 7.
   setText((target.getGold() / 2).ToString());
   level.changeGold(target.getGold() / 2);   
 }

 public void activate()
 {
   if (!activated) {
     activated = true;
     level.add(this);
   } else {
     error("Already activated");
   }
 }

  public bool isGridParty()
  {
    return false;
  }

 public override void setAlpha(float alpha)
 {
   base.setAlpha(alpha);
   money.setAlpha(alpha);
   if (money2 != null) {
     money2.setAlpha(alpha);
   }
 }

 public override void draw()
 {
   base.draw();
   money.draw();
   if (money2 != null) {
     money2.draw();
   }
 }

 public void process()
 {
   money.process();
   if (money2 != null) {
     money2.process();
   }   
   sumTime += Timer.delta;
   // Rises by SPEED_960 units per second, scaled by DB.getKoef().
   setPositeY(getPositeY() + Timer.delta * SPEED_960 * DB.getKoef());
   if (sumTime > HIDE_TIME) {
     if (sumTime >= UP_TIME) {
       release();
     } else {
       // Alpha falls from 1 at sumTime 0.5 to 0 at 1.0. At 0.75 it is 1 - 0.25 / 0.5 = 0.5.
       setAlpha(1.0f - (sumTime - UP_TIME + HIDE_TIME) / HIDE_TIME);
     }
   }
 }

 public E_PARTY getType()
 {
   return E_PARTY.EFFECT;
 }

 public bool isPausable()
 {
   return false;
 }  

  public int getId()
  {
    return id;
  }

  public string getDataName()
  {
    return dataName;
  }

 public void saveToStream(BinaryWriter bin,
                          bool editorSave)
 {
   // The position is stored divided by DB.getKoef() and multiplied back on load, so the saved
   // value does not depend on the current scale factor. Fields are read in the same order they are
   // written.
   Utils.writeVector2(bin, getPosite2() / DB.getKoef());
   bin.Write(sumTime);
   bin.Write(getText());
 }

 public void loadFromStream(BinaryReader bin,
                            int version)
 {
   setPosite2(Utils.readVector2(bin) * DB.getKoef());
   sumTime = bin.ReadSingle();
   setText(bin.ReadString());
 }

  public virtual void postLoad()
  {
  }

 public CLevel getLevel()
 {
   return level;
 }

  public void pauseOn()
  {    
  }

  public void pauseOff()
  {    
  }

  protected override void onChangePosite(ref Vector3 newPosite)
  {
    base.onChangePosite(ref newPosite);
    // The coin is placed to the left of the right-aligned text, using frame 6's extents.
    money.setPosite2(newPosite.x - money.getFrameMinX(6) * 0.6f,
                     newPosite.y);
    if (money2 != null) {
      // When a second coin exists, the first coin moves right and up and the second sits to the
      // left of and below it.
      money.setPosite2(money.getPositeX() + money.getFrameSizeX(6) * 0.4f,
                       money.getPositeY() + money.getFrameSizeY(6) * 0.2f);
      money2.setPosite2(money.getPositeX() - money.getFrameSizeX(6) / 2,
                        money.getPositeY() - money.getFrameSizeX(6) * 0.4f);
    }
  }

};
