using UnityEngine;
using System.Collections.Generic;

// Компонент для обработки рендера сцены
// добавлять к камере
public class ComRenderRelation : MonoBehaviour {

	/// <summary>
	/// Created in Awake, so addRelator and removeRelator need Awake to have run first.
	/// </summary>
	private LinkedList<CRelator> callObjects;
	
	public void addRelator( CRelator relator ){
		// A relator is kept at most once; a duplicate add only warns.
		if( callObjects.Contains( relator ) ){
			relator.warning( "Already added to RenderRelation" );
			return;
		}
		callObjects.AddLast( relator );
	}
	
	public void removeRelator( CRelator relator ){
		if( callObjects.Contains( relator ) ){
			callObjects.Remove( relator );
			return;
		}
		relator.error( "Not found in RenderRelation" );
	}

	public bool relatorIsExists( CRelator relator ){
		return callObjects.Contains( relator );
	}

	// Use this for initialization
	void Awake () {
		callObjects = new LinkedList<CRelator>();
	}

	// Перенесли на конец рендеринга сцены
	void OnPostRender()
	{
		try {
			// Relators run in insertion order; an exception from one skips the rest for this
			// frame. A copy is walked, as a relator may leave post-render in its own call.
			foreach( CRelator relator in new List<CRelator>( callObjects ) ) relator.onPostRender();
		} catch( System.Exception e ){Fwk.makeException( e );}
	}

}
