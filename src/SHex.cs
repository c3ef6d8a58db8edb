/*
 * Column and row of a cell in a hex grid where odd columns are shifted half a cell toward larger
 * y; it gives neighbours by index through per-parity offset tables, centre distances, and value
 * equality on both coordinates.
 */
using UnityEngine;

public struct SHex {

	public int x;
	public int y;

    public SHex(int _x, int _y) {
		x = _x;
		y = _y;
	}

	public override bool Equals( object o ) {
		if(o.GetType() == typeof(SHex) && (SHex)o == this) {
			return true;
		}

		return false;
	}

	public override string ToString() {
		return x + " x " + y;
	}

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

	public float getDistance( int _x, int _y ) {
		float sqrt3 = Mathf.Pow(3, 0.5f);

		Vector2 pos;
		// Centres use units where x is 3x + 2 and y is 2y + 1, or 2y + 2 in odd columns, times √3;
		// hexes (0,0) and (1,0) differ by 3 in x and √3 in y, so neighbours are 2√3 apart.
		if(x % 2 == 0) {
			pos.y = 2 * y + 1;
		} else {
			pos.y = 2 * y + 2; 
		}		
		pos.x = x * 3 + 2;
		
		Vector2 pos2;
		if(_x % 2 == 0) {
			pos2.y = 2 * _y + 1;
		} else {
			pos2.y = 2 * _y + 2; 
		}		
		pos2.x = _x * 3 + 2;
		
		pos2.y *= sqrt3;
		pos.y *= sqrt3;

		Vector2 dif = pos - pos2;

		return dif.magnitude;
	}

	public float getDistance( SHex hex ) {
		return getDistance( hex.x, hex.y );
	}
	
	public SHex getNeight( int num ) {
		return getNeight( x, y, num );
	}

	/// <summary>
	/// Both tables list the six directions in the same order, so mirrorNum's swaps of 0 with 2 and
	/// 3 with 5 negate the x offset in either parity.
	/// </summary>
	private static SHex[] neights1 =  {  new SHex( 1, 0 ), new SHex( 0, -1 ), new SHex( -1, 0 ), 
										 new SHex( -1, 1 ), new SHex( 0, 1 ), new SHex( 1, 1 ) };

	private static SHex[] neights0 =  {  new SHex( 1, -1 ), new SHex( 0, -1 ), new SHex( -1, -1 ), 
										 new SHex( -1, 0 ), new SHex( 0, 1 ), new SHex( 1, 0 ) };

	public SHex getStart( int radius ) {		
		return new SHex( x, y + radius );
	}

	/// <summary>
	/// A ring of radius r holds 6r cells; radius 0 is the cell itself.
	/// </summary>
	public int getNeightsCount( int radius ) {
		if(radius > 0) {
			return radius * 6;
		}
		return 1;
	}

	public static SHex getNeight( int x, int y, int num ) {
		// For negative odd x the remainder is -1, which also takes the odd table.
		if(x % 2 == 0) {
			return new SHex( x + neights0[num].x, y + neights0[num].y );
		}	

		return new SHex( x + neights1[num].x, y + neights1[num].y );
	}

    public static int mirrorNum(int num)
    {
        if (num == 0)
        {
            return 2;
        }
        
        if (num == 2)
        {
            return 0;
        }

        if (num == 3)
        {
            return 5;
        }

        if (num == 5)
        {
            return 3;
        }

        return num;
    }

	public static SHex getNeight( SHex hex, int num ) {
		return getNeight( hex.x, hex.y, num );
	}

	public static SHex operator +( SHex hex1, SHex hex2 ) {		
		return new SHex( hex1.x + hex2.x, hex1.y + hex2.y );
	}

	public static SHex operator -( SHex hex1, SHex hex2 ) {		
		return new SHex( hex1.x - hex2.x, hex1.y - hex2.y );
	}

	public static bool operator ==( SHex hex1, SHex hex2 ) {
		return hex1.x == hex2.x && hex1.y == hex2.y;
	}

	public static bool operator !=(SHex hex1, SHex hex2) {
		return hex1.x != hex2.x || hex1.y != hex2.y;
	}
}
