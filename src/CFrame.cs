using UnityEngine;

// Фрейм для спрайта
public class CFrame {

	public CRect[] sources; // Источники (число равно posites)
	public Vector2[] posites; // Сдвиги (число равно sources)
	public E_TRANSFORM[] transes; // Трансформации (число равно sources)
	public Vector2 centerPosite; // Смещение от центра спрайта
	
	// Конструктор для копии
	public CFrame(){}
	
	// Конструктор однофреймного спрайта
	public CFrame( CRect rect ){
		sources = new CRect[1];
		sources[0] = rect;
		posites = new Vector2[1];
		posites[0] = new Vector2( 0, 0 );
		transes = new E_TRANSFORM[1];
		transes[0] = E_TRANSFORM.NONE;
		centerPosite = Vector2.zero;
	}

	// Конструктор однофреймного спрайта
	public CFrame( CRect rect, Vector2 _centerPosite ){
		sources = new CRect[1];
		sources[0] = rect;
		posites = new Vector2[1];
		posites[0] = new Vector2( 0, 0 );
		transes = new E_TRANSFORM[1];
		transes[0] = E_TRANSFORM.NONE;
		centerPosite = _centerPosite;
	}
	
	// Копировать фрейм
	public CFrame Copy(){
		CFrame frame = new CFrame( );
		frame.sources = new CRect[ sources.Length ];
		System.Array.Copy( sources, frame.sources, sources.Length );
		frame.posites = new Vector2[ posites.Length ];
		System.Array.Copy( posites, frame.posites, posites.Length );
		frame.transes = new E_TRANSFORM[ transes.Length ];
		System.Array.Copy( transes, frame.transes, transes.Length );
		frame.centerPosite = centerPosite;
		return frame;
	}

}
