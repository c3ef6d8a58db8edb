/*
 * Builds an explosion out of four sprites stacked one above another, each playing anim 3 - i of
 * the explosion sheet, and moves and scales them as one object. The constructor measures each
 * part's height and the overall width, then recalcParts computes every part's offset from the
 * object position and onChangePosite applies those offsets to the sprites. activate plays the
 * animations once, registers the object with the level and plays the bomb sound. process advances
 * every part and releases the object when the bottom part's animation ends. Most IParty members
 * are empty or return fixed values.
 */
using UnityEngine;
using System.IO;

public class CExplode : CObject3D, IParty
{

  private class CPart
  {
    public CSprite sprite;
    public Vector3 delta;
    public float sizeY;
  };

  /// <summary>
  /// Four parts with index 0 at the bottom. delta is a part's offset from the object position, and
  /// sizeY is the top of the first frame of that part's anim.
  /// </summary>
  private CPart[] parts;
  private int id;
  private CLevel level;
  private string dataName;
  private bool activated;
  private float height;
  private float width;

  public CExplode(CLevel _level, string _dataName)
  {
    level = _level;
    id = level.generateId();
    dataName = _dataName;
    height = 0;
    parts = new CPart[4];
    for (int i = 0; i < parts.Length; i++) {
      parts[i] = new CPart();
      parts[i].sprite = new CSprite(DB.EXPLODE_BIN, DB.EXPLODE_PNG);
      parts[i].sprite.setGraphics(level.getFrontGraphics());
      parts[i].sprite.setAnim(3 - i);
      parts[i].sizeY = parts[i].sprite.getFrameMaxY(parts[i].sprite.getAnimFrame(parts[i].sprite.getCurAnim(), 0));
      height += parts[i].sizeY;
    }
    CExplodeData data = DB.getData<CExplodeData>(_dataName);
    // The reported width is taken from one frame named in the data (widthAnim, widthFrame), not
    // from the widest part.
    width = parts[0].sprite.getFrameSizeX(parts[0].sprite.getAnimFrame(data.widthAnim, data.widthFrame));
    // Offsets must exist before repeatPosite, because onChangePosite reads each part's delta.
    recalcParts();
    repeatPosite();
    setEqualScale(data.scale);
  }

  public void useDefaultShader()
  {
  }

  public void setGraphics(IGraphics _graphics)
  {    
  }

  public IGraphics getGraphics()
  {
    return parts[0].sprite.getGraphics();
  }

  public void setCamera(Camera _camera)
  {    
  }

  public void setCamera(CCamera _camera)
  {    
  }

  public void setMainCamera()
  {    
  }

  public Camera getCamera()
  {
    return null;
  }

  public void setAlpha(float _alpha)
  {
  }

  public void setColor(Color _color)
  {
  }

  public Color getColor()
  {
    return Color.white;
  }

  public float getAlpha()
  {
    return 1;
  }

  public void activate()
  {
    if (!activated) {
      activated = true;
      for (int i = 0; i < parts.Length; i++) {
        parts[i].sprite.playAnim(false, true);
      }    
      level.add(this);
      Fwk.getSndMgr().playSound(DB.BOMB_SND);
    } else {
      // A second call only reports an error, so the level never receives this object twice.
      error("Already activated");
    }
  }

  public void draw()
  {
    for (int i = 0; i < parts.Length; i++) {
      parts[i].sprite.draw();
    }    
  }

  public void process()
  {   
    for (int i = 0; i < parts.Length; i++) {
      parts[i].sprite.process();
    }    
    // Only part 0 is tested, so the object is released when its animation ends, whatever frame the
    // other parts show.
    if (parts[0].sprite.isAnimEnded()) {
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
    return dataName;
  }

  public void saveToStream(BinaryWriter bin, bool editorSave)
  {    
  }

  public void loadFromStream(BinaryReader bin, int version)
  {    
  }

  public virtual void postLoad()
  {
  }

  public CLevel getLevel()
  {
    return level;
  }

  public override Vector3 getSize()
  {
    return new Vector3(width, height, 0);
  }

  public override Vector3 getMin()
  {
    return parts[0].sprite.getMin();
  }

  public void pauseOn()
  {    
  }

  public void pauseOff()
  {    
  }

  protected override void onChangePosite(ref Vector3 posite)
  {
    base.onChangePosite(ref posite);
    for (int i = 0; i < parts.Length; i++) {
      parts[i].sprite.setPosite(posite + parts[i].delta);
    }    
  }

  protected override void onChangeScale(ref Vector3 scale)
  {
    base.onChangeScale(ref scale);
    for (int i = 0; i < parts.Length; i++) {
      parts[i].sprite.setScale(scale);
    }
    // The order is scale, then offsets, then positions. The offsets use each sprite's new scale,
    // and repeatPosite then moves the sprites to them.
    recalcParts();
    repeatPosite();
  }
  

  /// <summary>
  /// Stacks the parts bottom to top, then shifts the whole stack down by half its scaled height so
  /// the object position sits at its middle. With sizeY 10, 20, 30 and 40 and scale 1, height is
  /// 100. The y offsets go 0, 10, 30, 60, and after the shift -50, -40, -20, 10.
  /// </summary>
  private void recalcParts()
  {
    float deltaY = 0;
    for (int i = 0; i < parts.Length; i++) {
      parts[i].delta.y = deltaY;
      parts[i].delta.z = 0;
      deltaY += parts[i].sizeY * parts[i].sprite.getScaleX();
      if (i > 0) {
        // For every part above the bottom one, delta.z is the screen-space y difference between
        // two points, both converted with part 0's graphics: the previous part's delta raised
        // along z by its scaled height, and this part's delta.
        Vector2 screenPosite = MainCamera.toScreenCoords(parts[0].sprite.getGraphics(), 
                                                         parts[i-1].delta + new Vector3(0, 0, parts[i-1].sizeY * parts[i].sprite.getScaleX()));
        Vector2 screenPosite2 = MainCamera.toScreenCoords(parts[0].sprite.getGraphics(), 
                                                          parts[i].delta);
        parts[i].delta.z = screenPosite.y - screenPosite2.y;
      }
    }
    for (int i = 0; i < parts.Length; i++) {
      parts[i].delta.y -= height * parts[0].sprite.getScaleX() / 2;
    }
  }
};
