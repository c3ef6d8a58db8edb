/*
 * Shows a spectacle count as text with a diamond, a rotating star and a flash, and credits the
 * count to the level when setSpecs is called. Two timers run side by side in process. The flash
 * grows and then shrinks. The main sequence waits, fades the diamond, star and text in, holds,
 * then rises and fades out. The object releases itself only when both timers reach DONE. activate
 * adds it to the level once, and the save and load methods store nothing.
 */
using UnityEngine;
using System.IO;

public class CSpectacleEffect : CDynamicText, IParty
{

  /// <summary>
  /// The flash grows over 0.15 s, holds, then shrinks over 0.15 s. The main sequence lasts 0.05 +
  /// 0.15 + 0.5 + 1.0 = 1.7 s.
  /// </summary>
  private const float FLASH_SHOW_TIME = 0.15f;
  /// <summary>
  /// With a hold of 0, the WAIT state still lasts one process call before HIDE starts.
  /// </summary>
  private const float FLASH_WAIT_TIME = 0;
  private const float FLASH_HIDE_TIME = 0.15f;
  private const float WAIT1_TIME = 0.05f;
  private const float SHOW_TIME = 0.15f;
  private const float WAIT2_TIME = 0.5f;
  private const float MOVE_TIME = 1.0f;
  private const float HIDE_TIME = 0.5f;
  private const float ROTATE_SPEED = 90;

  private const float SPEED_960 = 40;

  private enum E_STATE
    {
      WAIT1,
      SHOW,
      WAIT2,
      MOVE,
      DONE
    };

  private enum E_FLASH_STATE
    {
      SHOW,
      WAIT,
      HIDE,
      DONE
    };

  private int id;
  private E_STATE state;
  private float leftTime;
  private int count;
  private E_FLASH_STATE flashState;
  private float flashLeftTime;
  private CLevel level;
  private CSprite flash;
  private CSprite star;
  private CSprite diamond;
  private bool activated;

 public CSpectacleEffect(CLevel _level, string _dataName) : base(_level.getScene().getNumsFont2())
 {
   level = _level;
   id = level.generateId();
   setColor(new Color(1, 1, 1, 1));
   setHorAlign(E_HALIGN.RIGHT);
   diamond = new CSprite("@x/gui/spectacle.bin", "@x/gui/spectacle.png");
   diamond.setAnim(0);
   diamond.playAnim(true);
   diamond.setPositeZ(DB.LAYER_EFFECTS - 0.3f);
   flash = new CSprite("@x/gui/spectacle.bin", "@x/gui/spectacle.png");
   flash.setFrame(0);
   flash.setPositeZ(DB.LAYER_EFFECTS - 0.1f);
   star = new CSprite("@x/gui/spectacle.bin", "@x/gui/spectacle.png");
   star.setPositeZ(DB.LAYER_EFFECTS - 0.2f);
   star.setFrame(5);
   // Called only after all three sprites exist, because onChangePosite moves each of them.
   repeatPosite();
   flashState = E_FLASH_STATE.SHOW;
   flashLeftTime = FLASH_SHOW_TIME;
   flash.setEqualScale(0);
   state = E_STATE.WAIT1;
   diamond.setAlpha(0);
   star.setEqualScale(0);
   leftTime = WAIT1_TIME;
 }

 public void setSpecs(int specs)
 {
   // Without a target, the effect starts at the screen centre.
   setPosite2(Render.getHalfWidth(), Render.getHalfHeight());
   setText(specs.ToString());
   level.changeSpecs(specs);
   count = specs;
 }

 public void setSpecs(IParty target, int specs)
 {
   Vector2 posite = MainCamera.toScreenCoords(target.getGraphics(), target.getPosite2());
   // Raised above the target's screen position by the target's getCenterY.
   posite.y += target.getCenterY();
   setPosite2(posite);
   setText(specs.ToString());
   level.changeSpecs(specs);
   count = specs;
 }

  public void pauseOn()
  {    
  }

  public void pauseOff()
  {    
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

 public override void draw()
 {
   // The number is drawn only for counts above 1. With a count of 1, only the sprites show.
   if (count > 1) {
     base.draw();
   }
   if (flashState != E_FLASH_STATE.DONE) {
     flash.draw();
   }
   if (state != E_STATE.DONE) {
     diamond.draw();
     star.draw();
   }
 }

 public void process()
 {   
   flash.process();
   star.process();
   diamond.process();
   if (flashState == E_FLASH_STATE.SHOW) {
     flashLeftTime -= Timer.delta;
     if (flashLeftTime <= 0) {
       flash.setEqualScale(1);
       flashLeftTime = FLASH_WAIT_TIME;
       flashState = E_FLASH_STATE.WAIT;
     } else {
       flash.setEqualScale(1 - flashLeftTime / FLASH_SHOW_TIME);
     }
   } else if (flashState == E_FLASH_STATE.WAIT) {
     flashLeftTime -= Timer.delta;
     if (flashLeftTime <= 0) {
       flashLeftTime = FLASH_HIDE_TIME;
       flashState = E_FLASH_STATE.HIDE;
     }
   } else if (flashState == E_FLASH_STATE.HIDE) {
     flashLeftTime -= Timer.delta;
     if (flashLeftTime <= 0) {
       flash.setEqualScale(0);
       flashState = E_FLASH_STATE.DONE;
     } else {
       flash.setEqualScale(flashLeftTime / FLASH_HIDE_TIME);
     }
   }

   // The star turns 90 degrees per second from SHOW until the end of MOVE.
   if (state == E_STATE.WAIT2 || state == E_STATE.MOVE || state == E_STATE.SHOW) {
     star.setRotate2(star.getRotate2() + ROTATE_SPEED * Timer.delta);
   }
   if (state == E_STATE.WAIT1) {
     leftTime -= Timer.delta;
     if (leftTime <= 0) {
       state = E_STATE.SHOW;
       leftTime = SHOW_TIME;
     }
   } else if (state == E_STATE.SHOW) {
     leftTime -= Timer.delta;
     if (leftTime <= 0) {
       star.setEqualScale(1);
       diamond.setAlpha(1);
       setAlpha(1);
       state = E_STATE.WAIT2;
       leftTime = WAIT2_TIME;
     } else {
       // Fade-in example: at leftTime 0.075 of 0.15, the diamond alpha, star scale and text alpha
       // are all 0.5.
       diamond.setAlpha(1 - leftTime / SHOW_TIME);
       star.setEqualScale(diamond.getAlpha());
       setAlpha(diamond.getAlpha());
     }
   } else if (state == E_STATE.WAIT2) {
     leftTime -= Timer.delta;
     if (leftTime <= 0) {
       state = E_STATE.MOVE;
       leftTime = MOVE_TIME;
     }
   } else if (state == E_STATE.MOVE) {
     leftTime -= Timer.delta;
     setPositeY(getPositeY() + Timer.delta * SPEED_960 * DB.getKoef());
     if (leftTime <= 0) {
       state = E_STATE.DONE;
     } else if (leftTime < HIDE_TIME) {
       // Fades out over the last HIDE_TIME of MOVE, so at leftTime 0.25 the alpha is 0.5. The
       // star's alpha is set here while its scale stays at 1.
       diamond.setAlpha(leftTime / HIDE_TIME);
       star.setAlpha(diamond.getAlpha());
       setAlpha(diamond.getAlpha());
     }
   }
   // Release waits for both timers, so whichever is longer decides the lifetime.
   if (state == E_STATE.DONE && flashState == E_FLASH_STATE.DONE) {
     release();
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
    return string.Empty;
  }

 public CLevel getLevel()
 {
   return level;
 }

  public void pause(bool enabled)
  {
  }

 public void saveToStream(BinaryWriter bin,
                          bool editorSave)
 {
 }

 public void loadFromStream(BinaryReader bin,
                            int version)
 {
 }

  public virtual void postLoad()
  {
  }

  protected override void onChangePosite(ref Vector3 newPosite)
  {
    base.onChangePosite(ref newPosite);
    // All three sprites share one point to the left of the right-aligned text, at 1.2 times the
    // diamond's frame 1 min x.
    Vector2 vdelta = new Vector2(newPosite.x - diamond.getFrameMinX(1) * 1.2f,
                                 newPosite.y);
    diamond.setPosite2(vdelta);
    flash.setPosite2(vdelta);
    star.setPosite2(vdelta);
  }

};
