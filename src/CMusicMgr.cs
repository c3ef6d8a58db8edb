/*
 * Plays one music track at a time through the audio source on its own game object, loading files
 * with a CLoader and finishing the work in onUpdate. playEx and stream set fileName, a loader and
 * a state; onUpdate polls the loader, turns it into the held resource, and either starts playback
 * (LOAD) or only keeps the resource (STREAM). silence lowers the volume on each update until it
 * reaches zero and then stops. clear releases the source clip, the resource and the loader
 * together.
 */
using UnityEngine;

public class CMusicMgr : CRelator
{
    /// <summary>
    /// Each update subtracts this times Timer.delta from the volume; with a delta of 0.1 the volume
    /// drops by 0.2, so from 1 it reaches 0 after five updates.
    /// </summary>
    private const float VOLUME_PER_SECOND = 2f; 

    private bool enabled;

    private string fileName;

    private CResource resource;

    /// <summary>
    /// Holds the loop flag from playEx until onUpdate starts the clip once loading finishes.
    /// </summary>
    private bool nextLoop;

    private E_STATE state;

    private enum E_STATE
    {
        NONE,
        LOAD,
        PLAY,
        STREAM,
        SILENCE,
        STREAM_SILENCE,
    }

    private CLoader loader;
    
    public CMusicMgr()
    {
        createGO();
        enableAudioSource();
        enableUpdate();
        // Doppler off, plus min and max distance at a thousand times the larger render dimension,
        // keeps the source's position from changing the music's pitch or loudness.
        getAudioSource().velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
        getAudioSource().audio.dopplerLevel = 0f;
        getAudioSource().maxDistance = Mathf.Max(Render.getWidth(), Render.getHeight()) * 1000f;
        getAudioSource().minDistance = Mathf.Max(Render.getWidth(), Render.getHeight()) * 1000f;
        // With ignoreListenerVolume set, AudioListener.volume does not scale this source.
        getAudioSource().ignoreListenerVolume = true;

        // An empty name means no current track, so any non-empty name passed to playEx or stream
        // counts as new.
        fileName = string.Empty;

        state = E_STATE.NONE;

        enabled = true;
    }

    public override void release()
    {
        base.release();
        
        clear();
    }

    public void loop(string musicFileName)
    {
        playEx(musicFileName, true);
    }

    public void play(string musicFileName)
    {
        playEx(musicFileName, false);
    }

    /// <summary>
    /// A new file name drops the current clip and starts loading, and playback begins in onUpdate
    /// once loading finishes. The same name still loading plays once loaded; otherwise the same
    /// name replays the resource already held.
    /// </summary>
    public void playEx(string musicFileName, bool looped)
    {
        if (!enabled)
            return;

        // Names are compared as exact strings, so differently cased paths load the file again.
        if (fileName != musicFileName)
        {
            clear();

            fileName = musicFileName;

            nextLoop = looped;

            state = E_STATE.LOAD;

            loader = new CLoader(fileName);
        }
        else if (loader != null)
        {
            nextLoop = looped;

            state = E_STATE.LOAD;
        }
        else
        {
            // Reached when an earlier load of this name has finished, so resource holds its clip.
            getAudioSource().clip = resource.getAudio();

            getAudioSource().loop = looped;

            getAudioSource().Play();

            // Volume is restored because an earlier fade may have left it at or below zero.
            getAudioSource().volume = 1f;

            state = E_STATE.PLAY;
        }
    }

    /// <summary>
    /// Streaming only loads the file and leaves state NONE when done, with nothing played. Calling
    /// it again with the same name either keeps a running fade going as STREAM_SILENCE, keeps a
    /// load still running going as STREAM, or resets the state to NONE.
    /// </summary>
    public void stream(string musicFileName)
    {
        if (!enabled)
            return;

        if (fileName != musicFileName)
        {
            clear();

            fileName = musicFileName;

            loader = new CLoader(fileName);

            state = E_STATE.STREAM;
        }
        else
        {
            if (state == E_STATE.SILENCE)
            {
                state = E_STATE.STREAM_SILENCE;
            }
            else if (loader != null)
            {
                state = E_STATE.STREAM;
            }
            else
            {
                state = E_STATE.NONE;
            }
        }
    }

    public void silence()
    {
        if (!enabled)
            return;

        // With no clip there is nothing to fade, so the state is left as it is.
        if (getAudioSource().clip == null)
        {
            return;
        }
        
        state = E_STATE.SILENCE;
    }

    public void stop()
    {
        clear();
                
        state = E_STATE.NONE;

        // Clearing the name makes the next request for the same file load it again.
        fileName = string.Empty;
    }

    public override void onUpdate()
    {
        if (!enabled)
            return;

        if (state == E_STATE.LOAD)
        {
            if (loader.isDone())
            {
                if (!string.IsNullOrEmpty(loader.getError()))
                {
                    state = E_STATE.NONE;
                    error("Load music error '" + loader.getError() + "'");

                    // The name is forgotten, so a retry of the same file loads it again.
                    loader.release();
                    loader = null;
                    fileName = string.Empty;
                }
                else
                {
                    resource = loader.makeResource();

                    loader.release();
                    loader = null;

                    // Volume is reset before Play because a fade may have lowered it.
                    getAudioSource().volume = 1f;

                    getAudioSource().clip = resource.getAudio();

                    getAudioSource().loop = nextLoop;

                    getAudioSource().Play();

                    state = E_STATE.PLAY;
                }
            }
        }
        else if (state == E_STATE.STREAM)
        {
            if (loader.isDone())
            {
                if (!string.IsNullOrEmpty(loader.getError()))
                {
                    state = E_STATE.NONE;
                    error("Load music error '" + loader.getError() + "'");

                    // The name is forgotten, so a retry of the same file loads it again.
                    loader.release();
                    loader = null;
                    fileName = string.Empty;
                }
                else
                {
                    // The resource is kept but not played; isStreamEnded reports this
                    // NONE-with-resource state.
                    state = E_STATE.NONE;

                    resource = loader.makeResource();

                    loader.release();
                    loader = null;
                }
            }
        }
        else if (state == E_STATE.SILENCE)
        {
            getAudioSource().volume -= VOLUME_PER_SECOND * Timer.delta;

            if (getAudioSource().volume <= 0f)
            {
                // stop also releases the resource and forgets the name, so a track faded out from
                // playback must be loaded again.
                stop();
            }
        }
        else if (state == E_STATE.STREAM_SILENCE)
        {
            getAudioSource().volume -= VOLUME_PER_SECOND * Timer.delta;

            if (getAudioSource().volume <= 0f)
            {
                // Only the source stops; resource and fileName stay, so a later playEx with this
                // name replays the clip without loading.
                state = E_STATE.NONE;
                
                getAudioSource().Stop();
            }
        }
    }

    public bool isEnabled()
    {
        return enabled;
    }

    /// <summary>
    /// True when disabled, or when the state is NONE and a resource is held, then also waiting for
    /// the clip's isReadyToPlay if it has one; false in any loading, playing or fading state, or
    /// before a resource exists.
    /// </summary>
    public bool isStreamEnded()
    {
        if (!enabled)
            return true;

        if (state == E_STATE.NONE && resource != null)
        {
            if (resource.getAudio() != null)
            {
                return resource.getAudio().isReadyToPlay;
            }
            return true;
        }
        return false;
    }

    public void setEnabled(bool _enabled)
    {
        enabled = _enabled;

        // Disabling stops and clears everything; while disabled, playEx, stream, silence and
        // onUpdate return at once.
        if (!enabled)
        {
            stop();
        }
    }

    /// <summary>
    /// The clip is stopped and detached from the source before the resource that supplied it is
    /// released; state and fileName are left to the caller.
    /// </summary>
    private void clear()
    {
        if (getAudioSource().clip != null)
        {
            getAudioSource().Stop();
            getAudioSource().clip = null;
        }

        if (resource != null)
        {
            resource.release();
            resource = null;
        }

        if (loader != null)
        {
            loader.release();
            loader = null;
        }
    }
}
