using UnityEngine;

/// <summary>
/// Sprite from a sheet: a texture plus the frames and animations of its .bin file. A frame is
/// drawn as one mesh (shared through the meshes manager); an animation steps through its frames
/// over Timer time.
/// </summary>
public class CSprite : CDrawable
{
	private string spriteName;
	private string texName;
	private CSpriteData data;
	private E_TRANSFORM transform;
	private Mesh mesh;

	private int curFrame;
	private int curAnim;
	private int curAnimFrame;
	private float animTime;
	private float animSpeed;
	private bool playing;
	private bool looped;
	private bool ended;

	public CSprite(string _spriteName, string _texName) : base(_texName)
	{
		spriteName = _spriteName;
		texName = _texName;
		data = Fwk.getMeshMgr().getSprite(spriteName);
		animSpeed = 1f;
		setFrame(0);
	}

	// from CPreDrawable
	public override void draw()
	{
		Matrix4x4 m;
		getGraphics().buildMatrix(getPosite(), getRotate(), getScale(), true, out m);
		Graphics.DrawMesh(mesh, m, getMaterial(), 0, getCamera());
	}

	/// <summary>
	/// Steps the playing animation. A frame lasts getAnimTime / animSpeed seconds; a one-shot
	/// animation ends after its last frame has lasted that long and stays on it.
	/// </summary>
	public virtual void process()
	{
		if (!playing)
		{
			return;
		}

		animTime += Timer.delta * animSpeed;
		while (playing && animTime >= data.times[curAnim])
		{
			animTime -= data.times[curAnim];
			if (curAnimFrame + 1 < data.animates[curAnim].Length)
			{
				setFrame(data.animates[curAnim][++curAnimFrame]);
			}
			else if (looped)
			{
				curAnimFrame = 0;
				setFrame(data.animates[curAnim][0]);
			}
			else
			{
				playing = false;
				ended = true;
			}
		}
	}

	// from CObject3D
	public override Vector3 getSize()
	{
		return mesh.bounds.size;
	}

	// from CObject3D
	public override Vector3 getMin()
	{
		return mesh.bounds.min;
	}

	public CSprite cloneSprite()
	{
		return new CSprite(spriteName, texName);
	}

	public void setFrame(int frame)
	{
		curFrame = frame;
		mesh = getFrameMesh(frame);
	}

	public int getCurFrame()
	{
		return curFrame;
	}

	public float getFrameSizeX(int frame)
	{
		return getFrameMesh(frame).bounds.size.x;
	}

	public float getFrameSizeY(int frame)
	{
		return getFrameMesh(frame).bounds.size.y;
	}

	public float getFrameMinX(int frame)
	{
		return getFrameMesh(frame).bounds.min.x;
	}

	public float getFrameMinY(int frame)
	{
		return getFrameMesh(frame).bounds.min.y;
	}

	public float getFrameMaxY(int frame)
	{
		return getFrameMesh(frame).bounds.max.y;
	}

	public float getFrameCenterX(int frame)
	{
		return getFrameMinX(frame) + getFrameSizeX(frame) / 2f;
	}

	/// <summary>
	/// Shows the animation's first frame and stops; playAnim starts it.
	/// </summary>
	public void setAnim(int anim)
	{
		curAnim = anim;
		playing = false;
		ended = false;
		setAnimFrame(0);
	}

	public int getCurAnim()
	{
		return curAnim;
	}

	/// <summary>
	/// Plays from the current animation frame; an ended animation, or any with restart set, plays
	/// from its first frame.
	/// </summary>
	public void playAnim(bool _looped = false, bool restart = false)
	{
		if (ended || restart)
		{
			setAnimFrame(0);
		}
		looped = _looped;
		playing = true;
		ended = false;
	}

	public void stopAnim()
	{
		playing = false;
	}

	public bool isAnimEnded()
	{
		return ended;
	}

	public bool isAnimLooped()
	{
		return looped;
	}

	public bool isAnimPlaying()
	{
		return playing;
	}

	public void setAnimSpeed(float speed)
	{
		animSpeed = speed;
	}

	public float getAnimSpeed()
	{
		return animSpeed;
	}

	public void setAnimFrame(int index)
	{
		curAnimFrame = index;
		animTime = 0f;
		setFrame(data.animates[curAnim][index]);
	}

	public int getCurAnimFrame()
	{
		return curAnimFrame;
	}

	public int getCurAnimFramesCount()
	{
		return data.animates[curAnim].Length;
	}

	public int getAnimFramesCount(int anim)
	{
		return data.animates[anim].Length;
	}

	public int getAnimFrame(int anim, int index)
	{
		return data.animates[anim][index];
	}

	public float getAnimTime(int anim)
	{
		return data.times[anim];
	}

	public float getAnimSumTime(int anim)
	{
		return data.times[anim] * data.animates[anim].Length;
	}

	public void setTransform(E_TRANSFORM _transform)
	{
		transform = _transform;
		mesh = getFrameMesh(curFrame);
		onChangeTransform();
	}

	public E_TRANSFORM getTransform()
	{
		return transform;
	}

	protected virtual void onChangeTransform()
	{
	}

	private Mesh getFrameMesh(int frame)
	{
		return Fwk.getMeshMgr().getMesh(spriteName, getTexture(), frame, transform);
	}
}
