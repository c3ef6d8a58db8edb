using UnityEngine;

// Данные о спрайте
public class CSpriteData
{

	public CFrame[] frames; // Фреймы
	public int[][] animates; // Данные про последовательность фреймов, при создании спрайта [анимация][раскадровка фреймов]
	public float[] times; // Длинна каждой анимации
	
	// Нужно для создания копии
	public CSpriteData(){}
	
	// Создание из одного кадра текстуры с оригинальным размером
	public CSpriteData( CFrame frame ){
		frames = new CFrame[1];
		frames[0] = frame.Copy();
		// Empty arrays, not null, so Copy can read their Length.
		animates = new int[0][];
		times = new float[ 0 ];
	}
	
	// Копировать данные
	public CSpriteData Copy(){
		CSpriteData newSpriteData = new CSpriteData();
		newSpriteData.frames = new CFrame[ frames.Length ];
		// Frames are copied by reference and shared with the new data, while animates and times
		// are duplicated.
		System.Array.Copy( frames, newSpriteData.frames, frames.Length );
		newSpriteData.animates = new int[ animates.Length ][];
		for( int i = 0; i < animates.Length; i++ ){
			newSpriteData.animates[i] = new int[ animates[i].Length ];
			System.Array.Copy( animates[i], newSpriteData.animates[i], animates[i].Length );
		}
		newSpriteData.times = new float[ times.Length ];
		System.Array.Copy( times, newSpriteData.times, times.Length );
		return newSpriteData;
	}

}
