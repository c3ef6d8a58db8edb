using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Small shared helpers: angles, binary read/write of vectors and lists, byte order, colours.
/// Angles run clockwise from up: 0 is +y, 90 degrees is +x.
/// </summary>
public static class Utils
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	public const float pi = Mathf.PI;
	public const float doublePi = Mathf.PI * 2.0f;
	public const float radToDeg = 180.0f / Mathf.PI;
	public const float degToRad = Mathf.PI / 180.0f;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// Direction from one point to another, in radians within [0, 2*pi).
	public static float calcAngle(Vector2 from, Vector2 to)
	{
		float angle = Mathf.Atan2(to.x - from.x, to.y - from.y);
		return (angle < 0.0f) ? angle + doublePi : angle;
	}

	// The same in degrees, within [0, 360).
	public static float calcAngleDeg(Vector2 from, Vector2 to)
	{
		return calcAngle(from, to) * radToDeg;
	}

	// Smallest power of two not less than value, e.g. 100 gives 128.
	public static int calcMultiply2(int value)
	{
		int ret = 1;
		while (ret < value) ret <<= 1;
		return ret;
	}

	// 0xRRGGBB to an opaque colour.
	public static Color hexToColor(int rgb)
	{
		return new Color(((rgb >> 16) & 0xff) / 255.0f, ((rgb >> 8) & 0xff) / 255.0f, (rgb & 0xff) / 255.0f, 1.0f);
	}

	public static bool isValidStr(string str)
	{
		return !string.IsNullOrEmpty(str);
	}

	// Back to the default skin, so styles changed by earlier GUI code don't carry over.
	public static void clearGuiSkin()
	{
		GUI.skin = null;
	}

	/// <summary>
	/// World position to screen pixels (origin bottom-left) for an orthographic camera.
	/// </summary>
	public static Vector2 toScreenCoords(Camera cam, IGraphics graphics, Vector3 posite)
	{
		Vector3 p = graphics.preparePosite(posite) - cam.transform.position;
		Rect rect = cam.pixelRect;
		float pixels = rect.height / (2.0f * cam.orthographicSize);
		return new Vector2(rect.x + rect.width * 0.5f + p.x * pixels, rect.y + rect.height * 0.5f + p.y * pixels);
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// For reading; callers wrap it in a BinaryReader.
	public static FileStream openFile(string path)
	{
		return File.Open(path, FileMode.Open, FileAccess.Read);
	}

	// Byte order swap, for big-endian data.
	public static short reverseShort(short value)
	{
		return (short)(((value & 0xff) << 8) | ((value >> 8) & 0xff));
	}

	public static int reverseInt(int value)
	{
		return ((value & 0xff) << 24) | ((value & 0xff00) << 8) | ((value >> 8) & 0xff00) | ((value >> 24) & 0xff);
	}

	public static Vector2 readVector2(BinaryReader bin)
	{
		float x = bin.ReadSingle();
		return new Vector2(x, bin.ReadSingle());
	}

	public static void writeVector2(BinaryWriter bin, Vector2 v)
	{
		bin.Write(v.x);
		bin.Write(v.y);
	}

	public static Vector3 readVector3(BinaryReader bin)
	{
		float x = bin.ReadSingle();
		float y = bin.ReadSingle();
		return new Vector3(x, y, bin.ReadSingle());
	}

	public static void writeVector3(BinaryWriter bin, Vector3 v)
	{
		bin.Write(v.x);
		bin.Write(v.y);
		bin.Write(v.z);
	}

	// i32 count, then the values.
	public static LinkedList<int> readIntList(BinaryReader bin)
	{
		LinkedList<int> list = new LinkedList<int>();
		for (int n=bin.ReadInt32(); n>0; --n) list.AddLast(bin.ReadInt32());
		return list;
	}

	public static void writeIntList(BinaryWriter bin, LinkedList<int> list)
	{
		bin.Write(list.Count);
		foreach (int value in list) bin.Write(value);
	}
}
