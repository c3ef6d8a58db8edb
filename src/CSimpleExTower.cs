/*
 * Extends the simple tower with four attack animations, two front and two back, and picks the
 * spawn frame by the quadrant the tower faces.
 */
using UnityEngine;

public class CSimpleExTower : CSimpleTower
{
    public CSimpleExTower( CLevel _level, string dataName ) : base ( _level, dataName )
    {
        attackAnimIndex = addAnimFBFB( getData< CSimpleExTowerData >().atackAnimFront,
            getData< CSimpleExTowerData >().atackAnimFront2, getData< CSimpleExTowerData >().atackAnimBack,
            getData< CSimpleExTowerData >().atackAnimBack2 );
    }

    protected override int getMakeFrame()
    {
        // The quadrants are [0, 90) front, [90, 180) back and [180, 270) second front. Anything
        // else, including 270 to 360, gives the second back frame. For example, 200 degrees gives
        // positeFrameFront2.
        if ( getAnimAngle() >= 0f && getAnimAngle() < 90f )
            return getData< CSimpleExTowerData >().positeFrameFront;
        else if ( getAnimAngle() >= 90f && getAnimAngle() < 180f )
            return getData< CSimpleExTowerData >().positeFrameBack;
        else if ( getAnimAngle() >= 180f && getAnimAngle() < 270f )
            return getData< CSimpleExTowerData >().positeFrameFront2;
        else
            return getData< CSimpleExTowerData >().positeFrameBack2;
    }
}
