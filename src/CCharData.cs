/*
 * Holds one font glyph as a grid of pixel columns, either read from a binary stream or sampled
 * from a region of a source texture, and paints it into a target Texture2D. The stream constructor
 * fills only the short grid and the texture constructor fills only the Color grid, so
 * drawToTexture, getWidth and getHeight pick whichever grid is set. realWidth is the layout
 * advance and is kept apart from the pixel width.
 */
using UnityEngine;
using System.IO;

// Данные для символа
public class CCharData {
	
	private short deltaX; // Серъешная длина
	private short deltaY; // Смещение по Y
	private short realWidth; // Реальная ширина (для текста)
	private short[][] lines; // Данные пикселей [x][y] если есть
	private Color[][] texture; // Данные из текстуры, при составлении шрифтов вручную
	
	// Создать из потока
	public CCharData( BinaryReader bin, int version ){
		// Record layout: deltaX, deltaY and realWidth, then a column count, each short passed
		// through Utils.reverseShort.
		deltaX = Utils.reverseShort( bin.ReadInt16() );
		deltaY = Utils.reverseShort( bin.ReadInt16() );
		realWidth = Utils.reverseShort( bin.ReadInt16() );
		short size = Utils.reverseShort( bin.ReadInt16() );
		// A count of zero or less leaves the glyph without pixels, so it draws nothing and reports
		// width and height 0.
		if( size <= 0 ) lines = null;
		else {
			lines = new short[ size ][];
			// A single height is read for all columns, so the grid is rectangular; with 3 columns
			// and height 5, 15 more shorts follow, column by column.
			size = Utils.reverseShort( bin.ReadInt16() );
			for( int i = 0; i < lines.Length; i++ ){
				lines[i] = new short[ size ];
				for( int j = 0; j < size; j++ ) lines[i][j] = Utils.reverseShort( bin.ReadInt16() );
			}
		}
	}
	
	// Создать из текстуры
	public CCharData( short _realWidth, int _deltaX, int _deltaY, CFrame frame, CTexture tex ){
		realWidth = _realWidth;
		deltaX = (short) _deltaX;
		deltaY = (short) _deltaY;
		// Only the first source rectangle of the frame is sampled.
		texture = new Color[ (int) frame.sources[0].width ][];
		for( int i = 0; i < texture.Length; i++ ){
			texture[i] = new Color[ (int) frame.sources[0].height ];
			// Row j counts down from the top of the source rectangle and maps to Unity's bottom-up
			// rows; with tex.height 256, source y 10 and j 0 it reads row 245.
			for( int j = 0; j < texture[i].Length; j++ )
				texture[i][j] = ((Texture2D)tex.orignTex).GetPixel( (int)frame.sources[0].x + i, tex.height - 1 - (int)frame.sources[0].y - j );
		}
	}
	
	// Конструктор для клонирования
	private CCharData(){}

	// Отрисовать на текстуру
	public void drawToTexture( Texture2D tex, int startX, int startY ){
		// The short grid wins when present; the same top-down flip as in the texture constructor
		// applies, so startY counts from the top. Changes need Texture2D.Apply afterwards to reach
		// the GPU.
		if( lines != null ){
			for( int i = 0; i < lines.Length; i++ ){
				for( int j = 0; j < lines[i].Length; j++ ){
					// The stored value is inverted into alpha on white, so 0 gives opaque and 255
					// transparent; 51 gives alpha 0.8.
					float alpha = lines[i][j];
					tex.SetPixel( startX + i, tex.height - 1 - (startY + j), new Color( 1f, 1f, 1f, 1f - alpha / (float)byte.MaxValue ) );
				}
			}
		} else if( texture != null ){
			for( int i = 0; i < texture.Length; i++ ){
				for( int j = 0; j < texture[i].Length; j++ ){	
					tex.SetPixel( startX + i, tex.height - 1 - (startY + j), texture[i][j] );
				}
			}
		}
	}
	
	// Ширина для текста
	public short getRealWidth(){
		// The advance used when laying out text, not the pixel width from getWidth.
		return realWidth;
	}
	
	// Реальная ширина
	public short getWidth(){
		if( lines == null && texture == null ) return 0;
		if( lines == null ) return (short) texture.Length;
		return (short) lines.Length;
	}
	
	// Реальная высота
	public short getHeight(){
		if( lines == null && texture == null ) return 0;
		if( lines == null ) return (short) texture[0].Length;
		return (short) lines[0].Length;
	}
	
	// Смещение от фона X
	public short getDeltaX(){
		return deltaX;
	}

	// Смещение от фона Y
	public short getDeltaY(){
		return deltaY;
	}
	
	// Клонировать
	public CCharData clone(){
		// The pixel grids are copied row by row, so the clone can be changed without touching this
		// glyph.
		CCharData clone = new CCharData( );
		clone.deltaX = deltaX;
		clone.deltaY = deltaY;
		clone.realWidth = realWidth;
		if( lines != null ){
			clone.lines = new short[ lines.Length ][];
			for( int i = 0; i < clone.lines.Length; i++ ){
				clone.lines[i] = new short[ lines[i].Length ];
				System.Array.Copy( lines[i], clone.lines[i], lines[i].Length );
			}
		}
		if( texture != null ){
			clone.texture = new Color[ texture.Length ][];
			for( int i = 0; i < clone.texture.Length; i++ ){
				clone.texture[i] = new Color[ texture[i].Length ];
				System.Array.Copy( texture[i], clone.texture[i], texture[i].Length );
			}
		}
		return clone;
	}
}
