/*
 * Emits a trail of short-lived sprites around the object's position. Each process call first
 * updates every live part, releasing those whose lifetime ran out or whose fading or shrinking
 * reached zero, then, while generating, spawns new parts at a random rate between minPerSecond and
 * maxPerSecond, each at a random point on a sphere with random scale, alpha and change speeds.
 * stop ends spawning, and isEnded turns true on a later process call that finds no live parts.
 */
using System.Collections.Generic;
using UnityEngine;

public class CTrace : CObject3D {

	private string spriteName;
	private string texName;

	private int frameIndex;
	private int framesCount;
	private int animIndex;

	private IGraphics graphics;

	private float minPerSecond;
	private float maxPerSecond;

	private Vector2 minScale;
	private Vector2 maxScale;

	private Vector2 minScaleSpeed;
	private Vector2 maxScaleSpeed;

	private float minAlpha;
	private float maxAlpha;

	private float minAlphaSpeed;
	private float maxAlphaSpeed;

	private float lifeTime;
	
	private float minRadius;
	private float maxRadius;

	private LinkedList<CPart> parts;

	private float genLeftTime;

	private bool generate;
	private bool ended;

	/// <summary>
	/// One spawned sprite with its per-second alpha and scale change; process returns false when
	/// the part should be removed.
	/// </summary>
	private class CPart {
		public CSprite sprite;
		public float alphaSpeed;
		public Vector2 scaleSpeed;
		public float lifeTime;

		public bool process() {
			sprite.setAlpha( sprite.getAlpha() + alphaSpeed * Timer.delta );
			sprite.setScale2( sprite.getScaleX() + scaleSpeed.x * Timer.delta,
							  sprite.getScaleY() + scaleSpeed.y * Timer.delta );
			sprite.process();

			// A positive lifetime is the only end condition; with none, a part ends when its alpha
			// fades to zero, or when both scale speeds are non-zero and either axis shrinks to
			// zero.
			if(lifeTime > 0) {
				lifeTime -= Timer.delta;
				if(lifeTime <= 0) {
					return false;
				}
			} else {
				if(alphaSpeed != 0 && sprite.getAlpha() <= 0) {
					return false;
				}

				if(scaleSpeed.x != 0 && scaleSpeed.y != 0) {
					if(sprite.getScaleX() <= 0 || sprite.getScaleY() <= 0) {
						return false;
					}
				}
			}

			return true;
		}
	};

	public CTrace( string _spriteName, string _texName, int _frameIndex, int _framesCount ) {
		graphics = Fwk.getGraphics();

		spriteName = _spriteName;
		texName = _texName;
		frameIndex = _frameIndex;
		framesCount = _framesCount;
		// -1 selects a random static frame in process instead of an animation.
		animIndex = -1;

		generate = true;

		parts = new LinkedList<CPart>();

		minPerSecond = 60;
		maxPerSecond = 60;

		minScale = new Vector2( 1, 1 );
		maxScale = new Vector2( 1, 1 );

		// With scale 1 and no lifetime, a speed of -6 shrinks a part away in about 1/6 second.
		minScaleSpeed = new Vector2( -6, -6 );
		maxScaleSpeed = new Vector2( -6, -6 );

		minAlpha = 1;
		maxAlpha = 1;

		minAlphaSpeed = 0;
		maxAlphaSpeed = 0;
		
		minRadius = 3;
		maxRadius = 3;
	}

	public CTrace( string _spriteName, string _texName, int _animIndex ) {
		graphics = Fwk.getGraphics();

		spriteName = _spriteName;
		texName = _texName;
		animIndex = _animIndex;

		generate = true;

		parts = new LinkedList<CPart>();

		minPerSecond = 60;
		maxPerSecond = 60;

		minScale = new Vector2( 1, 1 );
		maxScale = new Vector2( 1, 1 );

		minScaleSpeed = new Vector2( -6, -6 );
		maxScaleSpeed = new Vector2( -6, -6 );

		minAlpha = 1;
		maxAlpha = 1;

		minAlphaSpeed = 0;
		maxAlphaSpeed = 0;

		minRadius = 3;
		maxRadius = 3;
	}

	public override void release() {
		base.release();

		while (parts.Count > 0) {
			parts.First.Value.sprite.release();
			parts.RemoveFirst();
		}
	}

	public void draw() {
		for( LinkedListNode<CPart> part = parts.First; part != null; part = part.Next ) {
			part.Value.sprite.draw();
		}
	}

	public void process() {
		LinkedListNode<CPart> part = parts.First;

		if(!generate) {
			// Assumed ended until the loop below finds a surviving part.
			ended = true;
		}

		while(part != null) {
			if(part.Value.process()) {
				part = part.Next;

				ended = false;
			} else {
				part.Value.sprite.release();
				// Next is taken before Remove, which detaches the node.
				LinkedListNode<CPart> free = part.Next;
				parts.Remove( part );
				part = free;
			}
		}

		if(generate) {
			genLeftTime -= Timer.delta;

			// genLeftTime starts at 0, so the first call spawns at once; a long frame spawns
			// several parts: at 60 per second, a delta of 0.05 gives about three.
			while(genLeftTime <= 0) {
				genLeftTime += randomTime();

				CPart newPart = new CPart();

				newPart.sprite = new CSprite( spriteName, texName );
				newPart.sprite.setGraphics( graphics );
				newPart.sprite.setScale2( Rand.getFloat( minScale.x, maxScale.x ), Rand.getFloat( minScale.y, maxScale.y ) );
				newPart.sprite.setAlpha( Rand.getFloat( minAlpha, maxAlpha ) );
				if (animIndex >= 0) {
					newPart.sprite.setAnim(animIndex);
					newPart.sprite.playAnim(true);
				} else {
					newPart.sprite.setFrame(Rand.getUInt(framesCount) + frameIndex);
				}

				// rand1 and rand2 act as polar and azimuth angles, placing the part on a sphere of
				// the chosen radius around the object.
				float rand1 = Rand.getFloat( 0, Mathf.PI * 2 );
				float rand2 = Rand.getFloat( 0, Mathf.PI * 2 );

				float radius = Rand.getFloat( minRadius, maxRadius );

				newPart.sprite.setPosite( getPositeX() + radius * Mathf.Sin( rand1 ) * Mathf.Cos( rand2 ),
										  getPositeY() + radius * Mathf.Sin( rand1 ) * Mathf.Sin( rand2 ),
										  getPositeZ() + radius * Mathf.Cos( rand1 ) );

				newPart.scaleSpeed = new Vector2( Rand.getFloat( minScaleSpeed.x, maxScaleSpeed.x ), Rand.getFloat( minScaleSpeed.y, maxScaleSpeed.y ) );
				newPart.alphaSpeed = Rand.getFloat( minAlphaSpeed, maxAlphaSpeed );

				// Default lifetime is 0, so parts end by fading or shrinking unless setLifeTime
				// was called.
				newPart.lifeTime = lifeTime;

				parts.AddLast( newPart );
			}
		}
	}

	public void setGraphics( IGraphics _graphics ) {
		// New graphics apply to live parts as well as later ones.
		graphics = _graphics;

		for( LinkedListNode<CPart> part = parts.First; part != null; part = part.Next ) {
			part.Value.sprite.setGraphics( graphics );
		}
	}

	public void setMinScaleSpeed( float x, float y ) {
		minScaleSpeed = new Vector2( x, y );
	}

	public void setMaxScaleSpeed( float x, float y ) {
		maxScaleSpeed = new Vector2( x, y );
	}

	public void setMinScale( float x, float y ) {
		minScale = new Vector2( x, y );
	}

	public void setMaxScale( float x, float y ) {
		maxScale = new Vector2( x, y );
	}

	public void setMaxAlphaSpeed( float a ) {
		maxAlphaSpeed = a;
	}

	public void setMinAlphaSpeed( float a ) {
		minAlphaSpeed = a;
	}

	public void setLifeTime( float t ) {
		lifeTime = t;
	}

	public void setMinPerSecond( float n ) {
		minPerSecond = n;
	}

	public void setMaxPerSecond( float n ) {
		maxPerSecond = n;
	}
	
	public void setMinRadius( float r ) {
		minRadius = r;
	}
	
	public void setMaxRadius( float r ) {
		maxRadius = r;
	}

	public void stop() {
		generate = false;
	}

	public bool isEnded() {
		return ended;
	}

	private float randomTime() {
		// Seconds until the next spawn: a rate of 60 gives about 0.0167.
		return 1 / Rand.getFloat( minPerSecond, maxPerSecond );
	}
}
