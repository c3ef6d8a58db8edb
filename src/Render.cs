/*
 * Keeps a logical screen width and height and draws line and filled primitives through GL
 * immediate mode. init() computes the size once from Screen and the configured orientation, so it
 * must run before any size getter. The scaled getters also divide by MainCamera.getScale(), so
 * that value must be set and non-zero. Each draw call first asks the material manager to prepare a
 * primitive material in the given colour, then emits vertices at the given depth.
 */
using UnityEngine;

///-----------------///
///    Класс рендера    
///-----------------///
public static class Render
{
	private static float	width;
	private static float	height;    
	
	private static float	deviceWidth;
	private static float	deviceHeight;

	///-----------------///
	/// Init render
	///-----------------///
	public static void	init()
	{
		// Portrait takes the smaller screen side as width whatever way the device reports it, so
		// width never exceeds height here.
		if (Config.isVertecalOrientation())
		{
			width 	= Mathf.Min(Screen.width, Screen.height);
			height	= Mathf.Max(Screen.width, Screen.height);
			
			if (Platform.getCurrent() == E_PLATFORM.ANDROID)
			{
				// Android-only remapping of specific reported sizes. Example: 752x1280 gets width
				// 800, then height 1280 with width 800 becomes 1232, giving 800x1232, which
				// matches none of the later checks.
				if (width == 752)	{	width 	= 800;	}
				if ((height == 1280) && (width != 720) && (width != 636))	{	height 	= 1232;	}

				// An exact 720x1280 is left as is by the empty branch; other listed pairs go on,
				// so 636x1280 becomes 720x1196 while 720x1196 passes unchanged.
				if ((width == 720) && (height == 1280))		{}
				else if (((width == 720) || (width == 636)) && ((height == 1280) || (height == 1196)) ||
						 ((height == 720) || (height == 636)) && ((width == 1280) || (width == 1196)))
				{
				if (width == 636)	{	width 	= 720;	}
				if (height == 1280)	{	height 	= 1196;	}
				}

				// Two more fixed pairs map straight to new sizes: 580x1024 to 600x1004 and
				// 552x1024 to 600x976.
				if ((width == 580) && (height == 1024))	{	width 	= 600;	height	= 1004;	}
				if ((width == 552) && (height == 1024))	{	width 	= 600;	height	= 976;	}
			}
		}
		else
		{
			// Landscape mirrors the portrait rules with the axes swapped, e.g. 1232x800 becomes
			// 1280x752 and 1280x636 becomes 1196x720, while 1280x720 is kept.
			width 	= Mathf.Max(Screen.width, Screen.height);
			height	= Mathf.Min(Screen.width, Screen.height);

			if (Platform.getCurrent() == E_PLATFORM.ANDROID)
			{
				if ((width == 1232))		{	width = 1280;	}
				if ((height == 800))		{	height = 752;	}
				
				if ((height == 720) && (width == 1280))		{}
				else if ((width == 720 || width == 636) && (height == 1280 || height == 1196) || 
				         (height == 720 || height == 636) && (width == 1280 || width == 1196))
				{
					if (width == 1280)		{	width 	= 1196;	}
					if (height == 636)	{	height 	= 720;	}
				}

				if ((width == 1004) && (height == 600))	{	width 	= 1024;	height	= 580;	}
				if ((width == 976) && (height == 600))	{	width 	= 1024;	height	= 552;	}
			}
		}
	}

	///-----------------///
	/// Width
	///-----------------///
	public static float	getWidth()
	{
		return (width);
	}
	
	///-----------------///
	/// Height
	///-----------------///
	public static float	getHeight()
	{
		return (height);
	}
	
	///-----------------///
	/// Half width
	///-----------------///
	public static float	getHalfWidth()
	{
		return (width / 2);
	}
	
	///-----------------///
	/// Half height
	///-----------------///
	public static float	getHalfHeight()
	{
		return (height / 2);
	}

	///-----------------///
	/// Scale width
	///-----------------///
	public static float	getSclWidth()
	{
		// Converts the logical width into camera-scaled units; with a scale of 2, a width of 800
		// gives 400.
		return (width / MainCamera.getScale());
	}
	
	///-----------------///
	/// Scale height
	///-----------------///
	public static float	getSclHeight()
	{
		return (height / MainCamera.getScale());
	}
	
	///-----------------///
	/// Scale half width
	///-----------------///
	public static float	getSclHalfWidth()
	{
		return (width * 0.5f / MainCamera.getScale());
	}
	
	///-----------------///
	/// Scale half height
	///-----------------///
	public static float	getSclHalfHeight()
	{
		return (height * 0.5f / MainCamera.getScale());
	}

	///-----------------///
	/// Draw line
	///-----------------///
	public static void	drawLine(Vector2 start, Vector2 end, Color col, float depth = 0)
	{
		Fwk.getMatMgr().preparePrimitive(col);
		GL.Begin(GL.LINES);
		GL.Vertex3(start.x, start.y, depth);
		GL.Vertex3(end.x, end.y, depth);
		GL.End();
	}
	
	///-----------------///
	/// Draw rect
	///-----------------///
	public static void	drawRect(CRect rec, Color col, float depth = 0)
	{
		Fwk.getMatMgr().preparePrimitive(col);
		// GL.LINES pairs vertices, so the eight vertices give four edges, each corner repeated to
		// start the next edge.
		GL.Begin(GL.LINES);
		GL.Vertex3(rec.x,				rec.y,	depth);
		GL.Vertex3(rec.x + rec.width,	rec.y,	depth);
		GL.Vertex3(rec.x + rec.width,	rec.y,	depth);
		GL.Vertex3(rec.x + rec.width,	rec.y + rec.height,	depth);
		GL.Vertex3(rec.x + rec.width,	rec.y + rec.height,	depth);
		GL.Vertex3(rec.x,				rec.y + rec.height,	depth);
		GL.Vertex3(rec.x,				rec.y + rec.height,	depth);
		GL.Vertex3(rec.x,				rec.y,	depth);
		GL.End();
	}

	///-----------------///
	/// Fill rect
	///-----------------///
	public static void fillRect(CRect rec, Color col, float depth = 0)
	{
		Fwk.getMatMgr().preparePrimitive(col);
		// Two triangles sharing the diagonal from (x, y) to (x + width, y + height) cover the
		// rectangle.
		GL.Begin(GL.TRIANGLES);
		GL.Vertex3(rec.x,				rec.y,	depth);
		GL.Vertex3(rec.x,				rec.y + rec.height,	depth);
		GL.Vertex3(rec.x + rec.width,	rec.y + rec.height,	depth);
		GL.Vertex3(rec.x,				rec.y,	depth);
		GL.Vertex3(rec.x + rec.width,	rec.y + rec.height,	depth);
		GL.Vertex3(rec.x + rec.width,	rec.y,	depth);
		GL.End();
	}

	///-----------------///
	/// Draw circle
	///-----------------///
	public static void	drawCircle(Vector2 centerPos, float rad, Color col, float depth = 0)
	{
		drawEllipse(centerPos, rad, rad, col, depth);
	}
	
	///-----------------///
	/// Draw ellipse
	///-----------------///
	public static void	drawEllipse(Vector2 centerPos, float radX, float radY, Color col, float depth = 0)
	{
		Fwk.getMatMgr().preparePrimitive(col);
		GL.Begin(GL.LINES);
		Vector2	startPos = new Vector2(centerPos.x + radX, centerPos.y);
		Vector2	pos;
		// Steps in tenths of π, about 20 chords, each joining the new point to the previous one;
		// the chord after the loop returns to the angle-0 start point even if float accumulation
		// ends the loop short of 2π.
		for (float angle = Mathf.PI * 0.1f; angle <= Mathf.PI * 2; angle += Mathf.PI * 0.1f)
		{
			pos.x = centerPos.x + radX * Mathf.Cos(angle);
			pos.y = centerPos.y + radY * Mathf.Sin(angle);
			GL.Vertex3(pos.x, pos.y, depth);
			GL.Vertex3(startPos.x, startPos.y, depth);
			startPos = pos;
		}
		pos.x	= centerPos.x + radX;
		pos.y	= centerPos.y;
		GL.Vertex3(pos.x, pos.y, depth);
		GL.Vertex3(startPos.x, startPos.y, depth);
		GL.End();
	}
}
