using UnityEngine;

// Компонент для обработки событий отрисовки GUI
// добавлять к корневому объекту
public class ComGuiRelation : MonoBehaviour {

	public CRelator callObject; // Указатель на обработчик

	void Start () {
	}
	
	void Update () {
	}

	void OnGUI(){		
		// Handler exceptions are passed to Fwk.makeException instead of escaping OnGUI.
		try { 
			callObject.onGui();
		} catch( System.Exception e ){Fwk.makeException( e );}
	}

}
