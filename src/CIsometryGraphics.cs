using UnityEngine;

public class CIsometryGraphics : IGraphics{
	
	// Конструктор
	public CIsometryGraphics(){}
	
	// Рассчитать матрицу для объектов
	public void buildMatrix( Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix ){
		if( !filtering ){ // Выравнивание прицелов для пиксельного шрифта
			// The cast truncates toward zero, so -1.5 becomes -1, not -2.
			posite.x = (int) (posite.x );
			posite.y = (int) (posite.y );
			posite.z = (int) (posite.z );
		}
		matrix = Matrix4x4.TRS( preparePosite( posite ), rotate, scale );
	}
	
	// Преобразовать для изометрии
	public Vector3 preparePosite( Vector3 posite ){
		Vector3 p = posite;
		// Example: (1,1,0) maps to (0, 1, 1.732); depth grows with x + y.
		p.x = posite.x - posite.y;
		p.y = posite.z * 1.2247f + ( posite.x + posite.y ) * 0.5f;
		p.z = ( posite.x + posite.y ) * 0.866f - posite.z * 0.707f;
		return p;
	}
	
	// Не совсем точно!!! Преобразовать из изометрии
	public Vector2 depreparePosite( Vector3 posite ){
		// Ignores z and inverts preparePosite exactly only for z = 0: screen (0,1) gives back
		// (1,1).
		return new Vector3( posite.y + posite.x / 2, posite.y - posite.x / 2, 0 );
	}
	
}
