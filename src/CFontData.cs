/*
 * Maps characters to their glyph data and keeps one font height, with data read from a stream or
 * merged in with add. Lookups return null for missing characters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

// Данные о шрифте
public class CFontData {

	private Dictionary<char,CCharData> chars; // Данные о символах
	private float height; // максимально высота символа
	
	// Конструирование из потока
	public CFontData(){
		chars = new Dictionary<char, CCharData>();
	}
	
	// Конструирование из потока
	public CFontData( Stream stream ){
		chars = new Dictionary<char, CCharData>();
		BinaryReader bin = new BinaryReader( stream );
		// Header layout: int version, short height, int count, then for each character a short
		// code followed by its glyph record.
		int version = Utils.reverseInt( bin.ReadInt32() );
		height = Utils.reverseShort( bin.ReadInt16() );
		int count = Utils.reverseInt( bin.ReadInt32() );
		for( int i = 0; i < count; i++ ){
			// Dictionary.Add throws on a repeated character code.
			chars.Add( (char) Utils.reverseShort( bin.ReadInt16() ), new CCharData( bin, version ) );
		}
	}
	
	// Найти данные о символе
	public CCharData findChar( char c ){
		if( chars.ContainsKey( c ) ) return chars[c];
		return null;
	}
	
	// Добавить символы из другого шрифта
	public void add( CFontData fontData ){
		foreach( KeyValuePair<char,CCharData> i in fontData.chars ){
			// Characters already present are kept, and the added glyph objects are shared, not
			// copied.
			if( !chars.ContainsKey( i.Key ) ) chars.Add( i.Key, i.Value );
		}

		// The height is taken from the other font only while this one has none, meaning 0.
		if( height == 0 ) height = fontData.height;
	}
	
	// Добавить символ
	public void add( CCharData charData, char key ){
		if( !chars.ContainsKey( key ) ) chars.Add( key, charData );

		// The first glyph added to a font without a height sets it from that glyph's pixel height.
		if( height == 0 ) height = charData.getHeight();
	}
	
	// Получить максимальную высоту
	public float getHeight(){
		return height;
	}
	
	// Установить максимальную высоту
	public void setHeight( float _height ){
		height = _height;
	}
	
	// Расчитать максимальную ширину
	public int calcMaxWidth(){
		int maxWidth = 0;
		foreach( char c in this.chars.Keys ){
			// Scans pixel widths, not advances; an empty font gives 0.
			if( maxWidth < chars[c].getWidth() ) maxWidth = chars[c].getWidth();
		}
		return maxWidth;
	}

	// Расчитать максимальную высоту
	public int calcMaxHeight(){
		int maxHeight = 0;
		foreach( char c in this.chars.Keys ){
			if( maxHeight < chars[c].getHeight() ) maxHeight = chars[c].getHeight();
		}
		return maxHeight;
	}
	
	// Количество символов
	public int getCount(){
		return chars.Count;
	}
	
	// Клонировать
	public CFontData clone(){
		CFontData clone = new CFontData();
		clone.height = height;
		clone.chars = new Dictionary<char, CCharData>();
		foreach(KeyValuePair<char,CCharData> pair in chars){
			// The glyph objects are shared with the clone, so a change to a glyph shows in both
			// fonts.
			clone.chars.Add( pair.Key, pair.Value );
		}
		return clone;
	}
	
}
