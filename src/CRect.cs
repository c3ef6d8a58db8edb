using UnityEngine;

// Структура прямоугольника
public struct CRect {
	public float x;
	public float y;
	public float width;
	public float height;
	
	// Констркутор
	public CRect( float _x, float _y, float _width, float _height ){
		x = _x;
		y = _y;
		width = _width;
		height = _height;
	}
	
	// Конвертировать в прямоугольник Unity
	public Rect toUnityRect(){
		return new Rect( x, y, width, height );
	}
	
	// Проверка точки на принадлежность прямоугольнику
	public bool isCrossed( Vector2 posite ){
		// Left and top edges are inclusive; right and bottom edges are exclusive.
		if( posite.x >= x && posite.y >= y && posite.x < x + width && posite.y < y + height ) return true;
		return false;
	}

	// Проверка точки на принадлежность прямоугольнику с учетом минимального размера
	public bool isCrossed( Vector2 posite, float fingerSize ){
		float x_ = x;
		float width_ = width;
		// A side smaller than two thirds of fingerSize is widened to that size, kept centred.
		// Width 10 with fingerSize 30 gives 20 wide, starting at x - 5.
		fingerSize = fingerSize * 2.0f/3.0f; // Вот это число менять для модификации
		if( fingerSize > width ) {
			x_ -= ( fingerSize - width ) / 2.0f;
			width_ = fingerSize;
		}
		float y_ = y;
		float height_ = height;
		if( fingerSize > height ) {
			y_ -= ( fingerSize - height ) / 2.0f;
			height_ = fingerSize;
		}
		if( posite.x >= x_ && posite.y >= y_ && posite.x < x_ + width_ && posite.y < y_ + height_ ) return true;
		return false;
	}
	
	// Проверка на пересечение
	public bool isCrossed( CRect rect ){
		// Touching edges count as crossing, unlike the point tests.
		if( rect.x + rect.width < x || rect.x > x + width || rect.y + rect.height < y || rect.y > y + height ) return false;
		return true;
	}
}
