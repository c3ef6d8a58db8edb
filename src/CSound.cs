using UnityEngine;

// Класс звука
public class CSound {
	
	// Ссылка на источник и очередь
	protected CSoundsMgr.CSource source;
	protected CSoundsMgr.CQueue queue;
	
	protected string fileName; // Имя файла
	protected bool looped; // Луп
	private float volume; // Громкость

	public CSound(){
		volume = 1.0f;
	}

	// Проигрывается ли
	public bool isPlaying(){
		// A non-null queue counts as playing whatever the source state.
		if( queue != null ) return true;
		if( source != null ) return source.getAudioSource().isPlaying;
		return false;
	}
	
	// Зациклен ли звук
	public bool isLooped(){
		return looped;
	}
	
	// Остановить
	public void stop(){
		Fwk.getSndMgr()._freeSound( this );
	}
	
	// Приостановить
	public void pause(){
		// The queue takes priority over the source in pause, resume and isPaused.
		if( queue != null ){
			queue.paused = true;
		} else if( source != null ){
			source.paused = true;
			source.getAudioSource().Pause();
		}
	}
	
	// Приостановлен ли звук
	public bool isPaused(){
		if( queue != null ) return queue.paused;
		if( source != null ) return source.paused;
		return false;
	}
	
	// Возобновить
	public void resume(){
		if( queue != null ){
			queue.paused = false;
		} else if( source != null ){
			source.paused = false;
			source.getAudioSource().Play();
		}
	}

	// Узнать имя файла
	public string getFileName(){
		return fileName;
	}
	
	// Узнать громкость
	public float getVolume(){
		return volume;
	}

	// Установить громкость
	public void setVolume( float _volume ){
		// The volume is kept even without a source and is applied here only when a source exists.
		volume = _volume;
		if( source != null ) source.getAudioSource().volume = volume;
	}

}
