using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects from the resources cache on a fixed pool of audio sources. A sound that
/// finds no free source waits in a queue (it counts as playing) and starts when one frees up.
/// A one-shot sound gives its source back when it has finished; stop() does so at once.
/// </summary>
public class CSoundsMgr : CRelator
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private const int SOURCES_COUNT = 8;

	// One audio source of the pool.
	public class CSource : CRelator
	{
		public bool paused;

		public CSource()
		{
			createGO();
			enableAudioSource();
		}
	}

	// Place of a sound waiting for a source.
	public class CQueue
	{
		public bool paused;
	}

	// The sounds handed out, so the manager can set what CSound keeps.
	private class CSoundEx : CSound
	{
		public AudioClip clip;

		public CSoundEx(string _fileName, bool _looped, AudioClip _clip)
		{
			fileName = _fileName;
			looped = _looped;
			clip = _clip;
		}

		public CSource getSource() { return source; }
		public void setSource(CSource _source) { source = _source; }

		public CQueue getQueue() { return queue; }
		public void setQueue(CQueue _queue) { queue = _queue; }
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private bool enabled;
	private LinkedList<CSource> freeSources;
	private LinkedList<CSoundEx> playing;
	private LinkedList<CSoundEx> waiting;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CSoundsMgr()
	{
		enabled = true;

		freeSources = new LinkedList<CSource>();
		playing = new LinkedList<CSoundEx>();
		waiting = new LinkedList<CSoundEx>();

		for (int i=0; i<SOURCES_COUNT; ++i) freeSources.AddLast(new CSource());

		createGO();
		enableUpdate();
	}

	public override void release()
	{
		base.release();

		stopAll();

		foreach (CSource source in freeSources) source.release();
		freeSources.Clear();
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// Never null: while disabled, or for a sound that isn't cached, the sound plays nothing.
	public CSound playSound(string soundName)
	{
		return play(soundName, false);
	}

	public CSound loopSound(string soundName)
	{
		return play(soundName, true);
	}

	public bool isEnabled()
	{
		return enabled;
	}

	// Disabling stops every sound.
	public void setEnabled(bool _enabled)
	{
		enabled = _enabled;

		if (!enabled) stopAll();
	}

	// From CSound.stop(): the sound leaves its source or the queue.
	public void _freeSound(CSound sound)
	{
		CSoundEx snd = (CSoundEx)sound;

		if (snd.getSource()!=null) {

			CSource source = snd.getSource();
			source.getAudioSource().Stop();
			source.getAudioSource().clip = null;
			source.paused = false;

			freeSources.AddLast(source);
			playing.Remove(snd);
			snd.setSource(null);
		}

		if (snd.getQueue()!=null) {

			waiting.Remove(snd);
			snd.setQueue(null);
		}
	}

	public override void onUpdate()
	{
		// Finished one-shot sounds give their sources back.
		LinkedListNode<CSoundEx> node = playing.First;

		while (node!=null) {

			LinkedListNode<CSoundEx> next = node.Next;
			CSource source = node.Value.getSource();

			if (!node.Value.isLooped() && !source.paused && !source.getAudioSource().isPlaying) _freeSound(node.Value);

			node = next;
		}

		// Waiting sounds that aren't paused start in their order.
		node = waiting.First;

		while (node!=null && freeSources.Count>0) {

			LinkedListNode<CSoundEx> next = node.Next;

			if (!node.Value.getQueue().paused) {

				CSoundEx snd = node.Value;
				_freeSound(snd);
				start(snd);
			}

			node = next;
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private CSound play(string soundName, bool looped)
	{
		if (!enabled) return new CSoundEx(soundName, looped, null);

		CResource resource = Fwk.getResMgr().getResource(soundName);
		CSoundEx snd = new CSoundEx(soundName, looped, (resource!=null) ? resource.getAudio() : null);

		if (snd.clip==null) return snd;

		if (freeSources.Count>0) start(snd);
		else {

			snd.setQueue(new CQueue());
			waiting.AddLast(snd);
		}

		return snd;
	}

	private void start(CSoundEx snd)
	{
		CSource source = freeSources.First.Value;
		freeSources.RemoveFirst();

		source.getAudioSource().clip = snd.clip;
		source.getAudioSource().loop = snd.isLooped();
		source.getAudioSource().volume = snd.getVolume();
		source.getAudioSource().Play();

		snd.setSource(source);
		playing.AddLast(snd);
	}

	private void stopAll()
	{
		while (playing.First!=null) _freeSound(playing.First.Value);
		while (waiting.First!=null) _freeSound(waiting.First.Value);
	}
}
