/*
 * Decodes a version-4 binary sprite into CSpriteData. loadSprite makes a throwaway loader whose
 * parse reads the version byte; loadSpriteV4 then reads the header type codes and all tables into
 * fields while curPos advances through the big-endian byte array, and parseSprite turns those
 * tables into frames with source rectangles, positions and transforms, plus animation frame lists
 * and durations. Each numeric value is read as a byte, short or int according to its table's type
 * code. Any other version, or any exception while reading, yields null.
 */
using UnityEngine;

///------------------///
/// Утилита для загрузки спрайтов
/// //-----------------/
/// Описание формата:
/// //-----------------///
/// v0
/// unsupported
/// //-----------------///
/// v4
/// byte - версия
/// byte - тип данных partsX: 1 - byte, 2 - short, 3 - int (4 байта)
/// byte - тип данных partsY: 1 - byte, 2 - short, 3 - int (4 байта)
/// byte - тип данных partsW: 1 - byte, 2 - short, 3 - int (4 байта)
/// byte - тип данных partsH: 1 - byte, 2 - short, 3 - int (4 байта)
/// byte - тип данных framesInfo: 1 - byte, 2 - short, 3 - int, 4 - int packed
/// byte - тип данных framesPointBaseX: 1 - byte, 2 - short, 3 - int (4 байта)
/// byte - тип данных framesPointBaseY: 1 - byte, 2 - short, 3 - int (4 байта)
/// byte - тип данных animationsInfo: 1 - byte, 2 - short, 3 - int (4 байта)
/// byte - тип данных animationsTimeFrameInterval: 1 - byte, 2 - short, 3 - int (4 байта)
/// ------ итер. частей ------
/// short - количество body parts
/// ------ итер. по body parts ------
/// byte или short или int - partsX
/// byte или short или int - partsY
/// byte или short или int - partsW
/// byte или short или int - partsH
/// ------ конец итер. по body parts ------
/// ------ конец итер. частей ------
/// ------ итер. фреймов ------
/// short - количество frames
/// ------ итер. по frames ------
/// byte или short или int - framesPointBaseX
/// byte или short или int - framesPointBaseY
/// short - количество sprites
/// ------ итер. по sprites ------
/// byte или short или int - id body part
///	byte или short или int - trans
/// byte или short или int - positionX
/// byte или short или int - positionY
/// ------ конец итер. по sprites ------
/// ------ конец итер. по frames ------
/// ------ конец итер. фреймов ------
/// ------ итер. анимаций ------
/// short - количество animations
/// ------ итер. по animations ------
/// short - количество frames в анимации
/// ------ итер. по frames ------
/// byte или short или int - индекс frame из спрайта
/// ------ конец итер. по frames ------
/// ------ конец итер. по animations ------
/// ------ итер. анимаций ------
/// ------ итер. по animations ------
/// byte или short или int - time frame interval
/// ------ конец итер. по animations ------
/// ------ конец итер. анимаций ------

public class Spriter : CObject
{
	/// <summary>
	/// Width codes from the header, one per table, each TYPE_BYTE, TYPE_SHORT or TYPE_INT
	/// (framesInfo may also be TYPE_INT_PACKED_ITXY); each picks the reader used for every value of
	/// its table.
	/// </summary>
	private byte 		partsXType;
	private byte 		partsYType;
	private byte 		partsWType;
	private byte 		partsHType;
	private byte 		framesInfoType;
	private byte 		framesPointBaseXType;
	private byte 		framesPointBaseYType;
	private byte 		animationsInfoType;
	private byte 		animationsTimeFrameIntervalType;

	/// <summary>
	/// Atlas rectangle of each body part, indexed by part id; frame entries refer into these
	/// arrays.
	/// </summary>
	private float[]		partsX;
	private float[]		partsY;
	private float[]		partsW;
	private float[]		partsH;

	/// <summary>
	/// One row per frame: four ints per sprite (part id, transform, x, y) in the unpacked layouts,
	/// or one packed int per sprite for TYPE_INT_PACKED_ITXY.
	/// </summary>
	private int[][]		framesInfo;
	private float[]		framesPointBaseX;
	private float[]		framesPointBaseY;

	/// <summary>
	/// One row per animation listing frame indices, with one interval in milliseconds per
	/// animation.
	/// </summary>
	private int[][]		animationsInfo;
	private int[]		animationsTimeFrameInterval;

	private byte[]		bytesData;
	/// <summary>
	/// Read cursor into bytesData; every read advances it, so the header and tables must be read in
	/// file order.
	/// </summary>
	private int			curPos;

	private CSpriteData	sprite;

	private const byte	TYPE_BYTE				= 1;
	private const byte	TYPE_SHORT				= 2;
	private const byte	TYPE_INT_PACKED_ITXY	= 4;
	private const byte	TYPE_INT				= 3;

	/// <summary>
	/// Transform codes as stored in the file; parseSprite maps each to the E_TRANSFORM value of the
	/// same name.
	/// </summary>
	private const byte TRANS_NONE			= 0;
	private const byte TRANS_MIRROR_ROT180	= 1;
	private const byte TRANS_MIRROR			= 2;
	private const byte TRANS_ROT180			= 3;
	private const byte TRANS_MIRROR_ROT270	= 4;
	private const byte TRANS_ROT90			= 5;
	private const byte TRANS_ROT270			= 6;
	private const byte TRANS_MIRROR_ROT90	= 7;

	private	Spriter()
	{
		bytesData	= null;
		curPos		= 0;
	}

	///-----------------///
	/// Load sprite
	///-----------------///
	public static CSpriteData	loadSprite(byte[] bytesData)
	{
		// The loader holds per-parse state, so a fresh one is made per call and released once the
		// result is taken.
		Spriter		loader	= new Spriter();
		CSpriteData	ret		= loader.parse(bytesData);
		loader.release();
		return ret;
	}
	
	private CSpriteData	parse(byte[] _bytesData)
	{
		sprite = new CSpriteData();
		try
		{
			bytesData	= _bytesData;
			// The first byte is the format version; only 4 is decoded, anything else logs an error
			// and yields null.
			byte	version = readByte();
			if (version == 4)
			{
				loadSpriteV4();
				parseSprite();
			}
			else
			{
				error("unsupported version - " + version);
				return (null);
			}
		}
		catch
		{
			// Any exception while reading, such as an index past the array end or a negative
			// count, ends the parse with null.
			error("exception");
			return (null);
		}
		return (sprite);
	}

	private void	checkEOF(int sz)
	{
		// Compares the bytes still needed against the array length before each read and reports
		// end of file through error.
		if (curPos + sz > bytesData.Length)
		{
			error("Load sprite end of file");
		}
	}

	private byte	readByte()
	{
		checkEOF(1);
		// Bytes are read unsigned, giving 0..255.
		byte	val = bytesData[curPos];
		++curPos;
		return (val);
	}
	
	private short	readShort()
	{
		checkEOF(2);
		byte	val1 = bytesData[curPos];
		++curPos;
		byte	val2 = bytesData[curPos];
		++curPos;
		// Big-endian and signed: bytes 0x01 0x2C give 300, and 0xFF 0xFF gives -1 after the cast
		// to short.
		return ((short)((val1 << 8) | val2));
	}
			
	private int	readInt()
	{
		checkEOF(4);
		byte	val1 = bytesData[curPos];
		++curPos;
		byte	val2 = bytesData[curPos];
		++curPos;
		byte	val3 = bytesData[curPos];
		++curPos;
		byte	val4 = bytesData[curPos];
		++curPos;
		// Big-endian 32-bit value; the first byte holds the most significant bits.
		return ((val1 << 24) | (val2 << 16) | (val3 << 8) | (val4 << 0));
	}
	
	private void	loadSpriteV4()
	{
		partsXType						= readByte();
		partsYType						= readByte();
		partsWType						= readByte();
		partsHType						= readByte();
		framesInfoType					= readByte();
		framesPointBaseXType			= readByte();
		framesPointBaseYType			= readByte();
		animationsInfoType				= readByte();
		animationsTimeFrameIntervalType	= readByte();
		
		// Counts are signed shorts, so at most 32767; a count with the top bit set is negative,
		// the array allocation throws, and parse returns null.
		short	bodyPartsCount = readShort();
		partsX = new float[bodyPartsCount];
		// Each check after an allocation reports a bad type code once; the per-value branches in
		// the loops report it again for every entry.
		if (partsXType != TYPE_BYTE && partsXType != TYPE_SHORT && partsXType != TYPE_INT)
		{
			error("Data type partsXType " + partsXType + " not supported.");
		}

		partsY = new float[bodyPartsCount];
		if (partsYType != TYPE_BYTE && partsYType != TYPE_SHORT && partsYType != TYPE_INT)
		{
			error("Data type partsXType " + partsYType + " not supported.");
		}

		partsW = new float[bodyPartsCount];
		if (partsWType != TYPE_BYTE && partsWType != TYPE_SHORT && partsWType != TYPE_INT)
		{
			error("Data type partsWType " + partsWType + " not supported.");
		}

		partsH = new float[bodyPartsCount];
		if (partsHType != TYPE_BYTE && partsHType != TYPE_SHORT && partsHType != TYPE_INT)
		{
			error("Data type partsWType " + partsHType + " not supported.");
		}

		// Part values are interleaved per part: X, Y, W, H of part 0, then of part 1, and so on.
		for (short i = 0; i < bodyPartsCount; ++i)
		{
			if (partsXType == TYPE_BYTE)
			{
				partsX[i] = readByte();
			}
			else if (partsXType == TYPE_SHORT)
			{
				partsX[i] = readShort();
			}
			else if (partsXType == TYPE_INT)
			{
				partsX[i] = readInt();
			}
			else
			{
				error("Data type partsXType " + partsXType + " not supported.");
			}
				
			if (partsYType == TYPE_BYTE)
			{
				partsY[i] = readByte();
			}
			else if (partsYType == TYPE_SHORT)
			{
				partsY[i] = readShort();
			}
			else if (partsYType == TYPE_INT)
			{
				partsY[i] = readInt();
			}
			else
			{
				error("Data type partsYType " + partsYType + " not supported.");
			}
				
			if (partsWType == TYPE_BYTE)
			{
				partsW[i] = readByte();
			}
			else if (partsWType == TYPE_SHORT)
			{
				partsW[i] = readShort();
			}
			else if (partsWType == TYPE_INT)
			{
				partsW[i] = readInt();
			}
			else
			{
				error("Data type partsWType " + partsWType + " not supported.");
			}
				
			if (partsHType == TYPE_BYTE)
			{
				partsH[i] = readByte();
			} 
			else if (partsHType == TYPE_SHORT)
			{
				partsH[i] = readShort();
			}
			else if (partsHType == TYPE_INT)
			{
				partsH[i] = readInt();
			}
			else
			{
				error("Data type partsHType " + partsHType + " not supported.");
			}
		}

		short	frameCount = readShort();
		framesInfo = new int[frameCount][];
		if (framesInfoType != TYPE_BYTE && framesInfoType != TYPE_SHORT && 
			framesInfoType != TYPE_INT && framesInfoType != TYPE_INT_PACKED_ITXY)
		{
			error("Load sprite:Data type framesInfoType " + framesInfoType + " not supported.");
		}
			
		framesPointBaseX = new float[frameCount];
		if (framesPointBaseXType != TYPE_BYTE && framesPointBaseXType != TYPE_SHORT &&
			framesPointBaseXType != TYPE_INT)
		{
			error("Load sprite:Data type framesPointBaseXType " + framesPointBaseXType + " not supported.");
		}
			
		framesPointBaseY = new float[frameCount];
		if (framesPointBaseYType != TYPE_BYTE && framesPointBaseYType != TYPE_SHORT &&
			framesPointBaseYType != TYPE_INT)
		{
			error("Load sprite:Data type framesPointBaseYType " + framesPointBaseYType + " not supported.");
		}
			
		// Each frame stores its base point, then a sprite count, then that many sprite entries.
		for (short i = 0; i < frameCount; ++i)
		{
			if (framesPointBaseXType == TYPE_BYTE)
			{
				framesPointBaseX[i] = readByte();
			}
			else if (framesPointBaseXType == TYPE_SHORT)
			{
				framesPointBaseX[i] = readShort();
			}
			else if (framesPointBaseXType == TYPE_INT)
			{
				framesPointBaseX[i] = readInt();
			}
			else
			{
				error("Data type framesPointBaseXType " + framesPointBaseXType + " not supported.");
			}
				
			if (framesPointBaseYType == TYPE_BYTE)
			{
				framesPointBaseY[i] = readByte();
			}
			else if (framesPointBaseYType == TYPE_SHORT)
			{
				framesPointBaseY[i] = readShort();
			}
			else if (framesPointBaseYType == TYPE_INT)
			{
				framesPointBaseY[i] = readInt();
			}
			else
			{
				error("Data type framesPointBaseYType " + framesPointBaseYType + " not supported.");
			}
				
			short	spriteCount = readShort();
			// Unpacked layouts reserve four slots per sprite (spriteCount << 2, so 3 sprites take
			// 12 ints); the packed layout keeps one int per sprite.
			if (framesInfoType == TYPE_BYTE)
			{
				framesInfo[i] = new int[spriteCount << 2];
			}
			else if (framesInfoType == TYPE_SHORT)
			{
				framesInfo[i] = new int[spriteCount << 2];
			}
			else if (framesInfoType == TYPE_INT)
			{
				framesInfo[i] = new int[spriteCount << 2];
			}
			else if (framesInfoType == TYPE_INT_PACKED_ITXY)
			{
				framesInfo[i] = new int[spriteCount];
			}
			else
			{
				error("Data type framesInfoType " + framesInfoType + " not supported.");
			}
				
			for (short j = 0; j < spriteCount; ++j)
			{
				if (framesInfoType == TYPE_BYTE)
				{
					// Entry j occupies slots 4j..4j+3: part id, transform, x, y.
					int	px = (j << 2);
					framesInfo[i][px + 0] = readByte();
					framesInfo[i][px + 1] = readByte();
					framesInfo[i][px + 2] = readByte();
					framesInfo[i][px + 3] = readByte();
				}
				else if (framesInfoType == TYPE_SHORT)
				{
					int	px = (j << 2);
					framesInfo[i][px + 0] = readShort();
					framesInfo[i][px + 1] = readShort();
					framesInfo[i][px + 2] = readShort();
					framesInfo[i][px + 3] = readShort();
				}
				else if (framesInfoType == TYPE_INT)
				{
					int	px = (j << 2);
					framesInfo[i][px + 0] = readInt();
					framesInfo[i][px + 1] = readInt();
					framesInfo[i][px + 2] = readInt();
					framesInfo[i][px + 3] = readInt();
				}
				else if (framesInfoType == TYPE_INT_PACKED_ITXY)
				{
					framesInfo[i][j] = readInt();
				}
				else
				{
					error("Data type framesInfoType " + framesInfoType + " not supported.");
				}
			}
		}

		// Each animation stores a frame count followed by that many frame indices; all intervals
		// follow after the last animation, one per animation in the same order.
		short	animationsSequenceCount = readShort();
		animationsInfo = new int[animationsSequenceCount][];
		if (animationsInfoType != TYPE_BYTE && animationsInfoType != TYPE_SHORT && 
			animationsInfoType != TYPE_INT)
		{
			error("Data type animationsInfoType " + animationsInfoType + " not supported.");
		}
			
		for (short i = 0; i < animationsSequenceCount; ++i)
		{
			short	animationsCount = readShort();
			animationsInfo[i] = new int[animationsCount];
			if (animationsInfoType != TYPE_BYTE && animationsInfoType != TYPE_SHORT && 
				animationsInfoType != TYPE_INT)
			{
				error("Data type animationsInfoType " + animationsInfoType + " not supported.");
			}
				
			for (short j = 0; j < animationsCount; ++j)
			{
				if (animationsInfoType == TYPE_BYTE)
				{
					animationsInfo[i][j] = readByte();
				}
				else if (animationsInfoType == TYPE_SHORT)
				{
					animationsInfo[i][j] = readShort();
				}
				else if (animationsInfoType == TYPE_INT)
				{
					animationsInfo[i][j] = readInt();
				}
				else
				{
					error("Data type animationsInfoType " + animationsInfoType + " not supported.");
				}
			}
		}

		// The interval table reuses the animation count, so it lines up one-to-one with
		// animationsInfo.
		animationsTimeFrameInterval = new int[animationsSequenceCount];
		if (animationsTimeFrameIntervalType != TYPE_BYTE && 
			animationsTimeFrameIntervalType != TYPE_SHORT && animationsTimeFrameIntervalType != TYPE_INT)
		{
			error("Data type animationsTimeFrameIntervalType " + animationsTimeFrameIntervalType + " not supported.");
		}
		for (int i = 0; i < animationsSequenceCount; ++i)
		{
			if (animationsTimeFrameIntervalType == TYPE_BYTE)
			{
				animationsTimeFrameInterval[i] = readByte();
			}
			else if (animationsTimeFrameIntervalType == TYPE_SHORT)
			{
				animationsTimeFrameInterval[i] = readShort();
			}
			else if (animationsTimeFrameIntervalType == TYPE_INT)
			{
				animationsTimeFrameInterval[i] = readInt();
			}
			else
			{
				error("Data type animationsTimeFrameIntervalType " + animationsTimeFrameIntervalType + " not supported.");
			}
		}
	}
	
	private void	parseSprite()
	{
		// Allocates every frame first, then fills each from its framesInfo row.
		sprite.frames = new CFrame[framesInfo.Length];
		for (int i = 0; i < sprite.frames.Length; ++i)
		{
			sprite.frames[i] = new CFrame();
		}
		for (int i = 0; i < framesInfo.Length; ++i) 
		{
			if (framesInfoType == TYPE_INT_PACKED_ITXY)
			{
				int	len = framesInfo[i].Length;
				sprite.frames[i].sources = new CRect[len];
				sprite.frames[i].posites = new Vector2[len];
				for (int j = 0; j < len; ++j)
				{
					// Packed entry layout: bits 22 and up hold the part id, bits 18–21 the
					// transform, bits 9–17 x and bits 0–8 y. Example: (5 << 22) | (2 << 18) | (100
					// << 9) | 40 decodes to part 5, MIRROR, x 100, y 40.
					int id		= (framesInfo[i][j] >> 22);						
					sprite.frames[i].sources[j]	= new CRect(partsX[id], partsY[id], partsW[id], partsH[id]);
					// In C# << binds tighter than &, so the mask is 0x1FF << 9 before shifting
					// back down. The y offset is negated and the part height subtracted, giving
					// (100, -partsH[5] - 40) for the example above.
					sprite.frames[i].posites[j]	= new Vector2((float)((framesInfo[i][j] & 0x1FF << 9) >> 9), -partsH[id] - (framesInfo[i][j] & 0x1FF));	
				}
				sprite.frames[i].transes = new E_TRANSFORM[len];
				for (int j = 0; j < len; ++j)
				{
					// Same precedence: masks bits 18–21 then shifts down, giving 0..15; codes
					// 8..15 match no branch and leave the entry at the enum's default value.
					int	trans	= (framesInfo[i][j] & 0xF << 18) >> 18;
					
					if (trans == TRANS_NONE)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.NONE;
					}
					else if (trans == TRANS_MIRROR_ROT180)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT180;
					}
					else if (trans == TRANS_MIRROR)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR;
					}
					else if (trans == TRANS_ROT180)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.ROT180;
					}
					else if (trans == TRANS_MIRROR_ROT270)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT270;
					}
					else if (trans == TRANS_ROT90)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.ROT90;
					}
					else if (trans == TRANS_ROT270)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.ROT270;
					}
					else if (trans == TRANS_MIRROR_ROT90)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT90;
					}
				}
				// Packed frames negate the base point's y with no further offset, unlike the
				// unpacked path below.
				sprite.frames[i].centerPosite = new Vector2(framesPointBaseX[i], -framesPointBaseY[i]);
			}
			else
			{
				// Unpacked rows hold four ints per sprite, so the sprite count is the row length
				// divided by four.
				int len = (framesInfo[i].Length >> 2);
				sprite.frames[i].sources = new CRect[len];
				
				for (int j = 0; j < len; ++j)
				{
					// Slot 0 is the part id indexing the part tables; an id outside them throws
					// and parse returns null.
					sprite.frames[i].sources[j] = new CRect(partsX[framesInfo[i][(j << 2) + 0]],
															partsY[framesInfo[i][(j << 2) + 0]],
															partsW[framesInfo[i][(j << 2) + 0]],
															partsH[framesInfo[i][(j << 2) + 0]]);
				}
				
				sprite.frames[i].posites = new Vector2[len];

				for (int j = 0; j < len; ++j)
				{
					// Slots 2 and 3 are x and y; y is negated and lowered by the part height, so a
					// part of height 16 at (10, 4) lands at (10, -20).
					sprite.frames[i].posites[j] = new Vector2(	framesInfo[i][(j << 2) + 2],
																-partsH[framesInfo[i][(j << 2) + 0]] - framesInfo[i][(j << 2) + 3]);
				}
				
				sprite.frames[i].transes = new E_TRANSFORM[len];

				for (int j = 0; j < len; ++j)
				{
					// Slot 1 is the transform code; a code outside 0..7 leaves the enum's default
					// value.
					if (framesInfo[i][(j << 2) + 1] == TRANS_NONE)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.NONE;
					}
					else if (framesInfo[i][(j << 2) + 1] == TRANS_MIRROR_ROT180)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT180;
					}
					else if (framesInfo[i][(j << 2) + 1] == TRANS_MIRROR)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR;
					}
					else if (framesInfo[i][(j << 2) + 1] == TRANS_ROT180)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.ROT180;
					}
					else if (framesInfo[i][(j << 2) + 1] == TRANS_MIRROR_ROT270)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT270;
					}
					else if (framesInfo[i][(j << 2) + 1] == TRANS_ROT90)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.ROT90;
					}
					else if (framesInfo[i][(j << 2) + 1] == TRANS_ROT270)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.ROT270;
					}
					else if (framesInfo[i][(j << 2) + 1] == TRANS_MIRROR_ROT90)
					{
						sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT90;
					}
				}

				// Here the negated base y is also lowered by one, e.g. base (8, 30) gives (8,
				// -31).
				sprite.frames[i].centerPosite = new Vector2(framesPointBaseX[i], -1 - framesPointBaseY[i]);
			}
		}
		// Animation frame lists are handed over by reference, not copied.
		sprite.animates = animationsInfo;
		sprite.times = new float[animationsTimeFrameInterval.Length];

		for (int i = 0; i < animationsTimeFrameInterval.Length; ++i)
		{
			// Intervals are stored in milliseconds and converted to seconds, so 100 becomes 0.1.
			sprite.times[i] = animationsTimeFrameInterval[i] / 1000.0f;
		}
	}
}
