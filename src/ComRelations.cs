using UnityEngine;

// Компонент для обработки событий Unity
// добавлять к корневому объекту
public class ComRelations : MonoBehaviour {
	
	public CRelator callObject; // Указатель на обработчик
	
	/// <summary>
	/// Each flag gates one event; the handler receives only the events whose flag is set.
	/// </summary>
	public bool relUpdate = false; // Обработчик апдейта
	public bool relQuit = false; // Обработчик выключения
	public bool relPause = false; // Обработчик паузы
	public bool relPostRender = false; // Обработчик перерендеривания

	void Start () {
	}

	void OnApplicationPause(bool pause){
		if( relPause ) callObject.onPause( pause );
	}
	
	void OnApplicationQuit(){
		if( relQuit ) callObject.onQuit();
	}

	void OnPostRender(){
		if( relPostRender ) callObject.onPostRender();
	}
	
	void Update () {
		// Only the update call routes exceptions to Fwk.makeException.
		try {
			if( relUpdate ) callObject.onUpdate();
		} catch( System.Exception e ){Fwk.makeException( e );}

	}
	
}
