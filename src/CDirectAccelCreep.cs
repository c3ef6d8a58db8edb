/// <summary>
/// Implements a kick creep that starts at its data speed and accelerates toward maxSpeed while it
/// keeps heading the same way, dropping back to base speed whenever the direction changes. The
/// accel animation plays while it speeds up, and the normal one takes over at top speed. While
/// below top speed, incoming damage is divided by its defense. Line shells that have lived longer
/// than half a second deal reduced damage.
/// </summary>
public class CDirectAccelCreep : CKickCreep
{
	private int lastDirect;
	private float speed;
	private float maxSpeed;
	private float minSpeed;
	private float accel;
	private int normalAnimIndex;
	private int accelAnimIndex;

	public CDirectAccelCreep(CLevel _level, string dataName) : base(_level, dataName)
	{
		// -1 makes the first onTarget count as a direction change.
		lastDirect = -1;
		minSpeed = getData<CAccelCreepData>().speed;
		maxSpeed = getData<CAccelCreepData>().maxSpeed;
		accel = getData<CAccelCreepData>().accel;

		speed = minSpeed;

		normalAnimIndex = moveAnimIndex;
		accelAnimIndex = addAnimFBRL(getData<CAccelCreepData>().accelAnimFront, getData<CAccelCreepData>().accelAnimBack,
                                     getData<CAccelCreepData>().accelAnimRight, getData<CAccelCreepData>().accelAnimLeft);

		moveAnimIndex = accelAnimIndex;

		// Animation speed no longer follows movement speed.
		accelAnimSupport = false;
	}

	public override void process()
	{
		if (speed < maxSpeed)
		{
			speed += accel * Timer.delta;

			// Clamps at maxSpeed and switches to the normal animation once.
			if (speed > maxSpeed)
			{
				speed = maxSpeed;

				if (moveAnimIndex != normalAnimIndex)
				{
					moveAnimIndex = normalAnimIndex;

					rotateAnim(moveAnimIndex, Utils.calcAngleDeg(getPosite2(), targetPosite));
				}
			}
		}

		base.process();
	}

    public override void saveToStream(System.IO.BinaryWriter bin, bool editorSave)
    {
        base.saveToStream(bin, editorSave);

        bin.Write(lastDirect);
        bin.Write(speed);
    }

    public override void loadFromStream(System.IO.BinaryReader bin, int version)
    {
        base.loadFromStream(bin, version);
        lastDirect = bin.ReadInt32();
        speed = bin.ReadSingle();
    }

    public override bool attack(float damage, CShell shell)
	{
		if (shell != null && shell.GetType() == typeof(CLineShell) && ((CLineShell)shell).getLifeTime() > 0.5f)
		{
			// Lifetime 0.8 gives a factor of 0.7; lifetime 1.2 or more gives the floor of 0.3.
			float koef = 1.5f - ((CLineShell)shell).getLifeTime();
			if (koef < 0.3f)
			{
				koef = 0.3f;
			}

			damage *= koef;
		}

		if (speed < maxSpeed)
		{
			damage /= getData<CAccelCreepData>().defense;
		}

		return base.attack(damage, shell);
	}

	protected override float getSpeed()
	{
		return speed;
	}

	protected override void onTarget()
	{
		int direct = -1;

		// Directions 0-5 are direct neighbours; 6 to 11 mark hexes two steps away. The diagonal
		// case does not break, so a later match overrides an earlier one.
		for (int i = 0; i < 6; i++)
		{
			if (getHex().getNeight(i) == path.First.Value)
			{
				direct = i;
				break;
			}
			else
			{
				int next = (i + 1) % 6;
				if (getHex().getNeight(i).getNeight(next) == path.First.Value)
				{
					direct = 6 + next;
				}
			}
		}

		if (lastDirect != direct)
		{
			lastDirect = direct;
			speed = minSpeed;

			if (moveAnimIndex != accelAnimIndex)
			{
				moveAnimIndex = accelAnimIndex;
			}
		}

		base.onTarget();
	}
}
