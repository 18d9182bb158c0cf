/*
 * Plays sound effects, speech and music through one persistent instance, with one slot per SFX
 * value. Each play creates a new GameObject with an AudioSource, which destroys itself when a
 * non-looping clip ends, while m_instances keeps the latest source per slot. Because Unity reports
 * destroyed objects as null, a null slot means that sound has finished. Update relies on this to
 * start queued speech once the current line ends and to restart music whenever its slot empties.
 * Volume levels and on/off switches are read from and written to PlayerPrefs.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
    private bool m_bDisableAllVO = false;
    /// <summary>
    /// Slot index of the speech line now playing, or -1 when none is.
    /// </summary>
    private int m_pVOHandle = -1;       // sound ID
    private int m_VOPriority = 0;       // priority for the vo that is playing
    /// <summary>
    /// A single queued speech line; COUNT means the queue is empty.
    /// </summary>
    private MelriLio_Enums.SFX m_QueueID = MelriLio_Enums.SFX.COUNT;
    private int m_QueuePriority = 0;

    private MelriLio_Enums.SFX m_musicID = MelriLio_Enums.SFX.COUNT;

    
    [System.Serializable]
    public class tAudioElement
    {
        public AudioClip m_clip;
        public float m_volume = 1.0f;
        public bool pitchVariation = false;
        public float pitch = 1.0f;
    }


    /// <summary>
    /// Indexed by casting an SFX value to int, so the entries must follow the enum order.
    /// </summary>
    public tAudioElement[] m_clips = new tAudioElement[(int)MelriLio_Enums.SFX.COUNT];
    public float m_musicModifier = 1.0f;
    public float m_sfxModifier = 1.0f;

    public bool m_bMusicEnabled = true;
    public bool m_bSFXEnabled = true;
    
    private AudioSource[] m_instances;

    public void DisableAllVO(bool bDisable) { m_bDisableAllVO = bDisable; }
    public bool IsVOPlaying() { return m_pVOHandle != -1; }

    public static SoundManager Get()
    {
        return m_instance;
    }

    static SoundManager m_instance = null;
    private static void CreateInstance()
    {
        GameObject instObj = new GameObject("SoundManager");

        m_instance = instObj.AddComponent<SoundManager>();
    }

    void Awake()
    {
        if(m_instance != null && m_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        m_instance =  this;

        m_musicModifier = PlayerPrefs.GetFloat("musicVolume", 1f);
        m_sfxModifier = PlayerPrefs.GetFloat("sfxVolume", 1f);
        // Stored as 1 or 0; any nonzero value reads as true.
        m_bMusicEnabled = Convert.ToBoolean(PlayerPrefs.GetInt("musicEnabled", 1));
        m_bSFXEnabled = Convert.ToBoolean(PlayerPrefs.GetInt("SFXEnabled", 1));


        // With music switched off the track still plays, only at zero volume.
        if(m_bMusicEnabled == false)
            m_musicModifier = 0;

        DontDestroyOnLoad(this);

        m_instances = new AudioSource[m_clips.Length];
        for(int i = 0; i < m_clips.Length; ++i)
        {
            m_instances[i] = null;
        }
    }

	// Use this for initialization
    void Start () 
    {
    }
	
    // Update is called once per frame
    void Update () 
    {
        // The speech slot compares equal to null once its timed Destroy has run, which ends the
        // line and frees the speech channel.
        if (IsVOPlaying() && m_instances[m_pVOHandle] == null)
        {
            m_pVOHandle = -1;
            m_VOPriority = 0;

            // see if there is a queued vo
            if (m_QueueID != MelriLio_Enums.SFX.COUNT)
            {
                int index = (int)m_QueueID;

                if (index >= m_clips.Length)
                    return;

                if (m_clips[index].m_clip != null)
                {
                    // Queued speech draws its pitch from 0.9 to 1.1, while speech started directly
                    // in PlaySpeech draws it from 0.5 to 1.5.
                    m_instances[index] = PlayAudioClip(m_clips[index].m_clip, Vector3.zero, m_clips[index].m_volume * m_sfxModifier, false, true);
                    
                    if(m_clips[index].pitchVariation)
                    {
                        float randPitch = UnityEngine.Random.Range(0.9f, 1.1f);
                        m_instances[index].pitch = randPitch;
                    }


                    m_pVOHandle = index;
                }

                m_VOPriority = m_QueuePriority;
                m_QueueID = MelriLio_Enums.SFX.COUNT;
            }
        }

        if(m_musicID != MelriLio_Enums.SFX.COUNT)
        {
            // Music started here loops, so its slot only empties when it is stopped; a paused
            // source still counts as playing and is not restarted.
            if(IsSoundEffectPlaying(m_musicID) == false)
            {
                PlaySoundEffect(m_musicID, true, false);
            }
        }
	}

    public AudioSource PlaySoundEffect(MelriLio_Enums.SFX soundID, bool pauseable)
    {
        return PlaySoundEffect(soundID, false, pauseable);
    }
    public AudioSource PlaySoundEffect(  MelriLio_Enums.SFX soundID, bool loop, bool pauseable)
    {
        int index = (int)soundID;

        if(index >= m_clips.Length)
        {
            Debugger.Print("Sound index out of range: " + index);
            return null;
        }

        if (m_clips[index].m_clip != null)
        {
            //if this is the music instance being created... it does not destroy on load to allow it to persist
            if (soundID == m_musicID)
            {
                // Music ignores the SFX switch and uses the music level, and it is kept across
                // scene loads so it carries on between scenes.
                m_instances[index] = PlayAudioClip(m_clips[index].m_clip, Vector3.zero, m_clips[index].m_volume * m_musicModifier, loop, pauseable);
                DontDestroyOnLoad(m_instances[index]);
            }
            else if(m_bSFXEnabled)
            {
                m_instances[index] = PlayAudioClip(m_clips[index].m_clip, Vector3.zero, m_clips[index].m_volume * m_sfxModifier, loop, pauseable);
            }
            else
            {
                // With sound effects off the clip still plays silently and fills its slot, so
                // IsSoundEffectPlaying stays true for its length, but the caller gets null.
                m_instances[index] = PlayAudioClip(m_clips[index].m_clip, Vector3.zero, 0, loop, pauseable);
                return null;
            }

            // Sources are never reused: replaying a slot starts a new source, and the older one
            // plays on until its own timed destroy.
            if(m_clips[index].pitchVariation)
            {
                float randPitch = UnityEngine.Random.Range(0.9f, 1.1f);
                m_instances[index].pitch = randPitch;
            }
            else
            {
                m_instances[index].pitch = m_clips[index].pitch;
            }
            
            m_instances[index].loop = loop;
            return m_instances[index];
        }
        return null;
    }

    public void PlaySpeech(MelriLio_Enums.SFX soundID, int priority, bool queue)
    {
        int index = (int)soundID;

        if (index >= m_clips.Length)
            return;

        bool bPlay = !m_bDisableAllVO;		// don't play if muted
        if (bPlay && IsVOPlaying())
        {
            // A busy speech channel queues the new line only if its priority beats the playing one
            // and at least matches any queued one, or if queue is set; e.g. with 2 playing and 3
            // queued, a new 3 replaces the queued line but a 2 is dropped.
            if ((priority > m_VOPriority && (m_QueueID == MelriLio_Enums.SFX.COUNT || priority >= m_QueuePriority)) || queue)
            {
                m_QueueID = soundID;
                m_QueuePriority = priority;
            }
            bPlay = false;
        }

        if (bPlay)
        {
            if (m_clips[index].m_clip != null)
            {
                m_instances[index] = PlayAudioClip(m_clips[index].m_clip, Vector3.zero, m_clips[index].m_volume * m_sfxModifier, false, true);

                if(m_clips[index].pitchVariation)
                {
                    float randPitch = UnityEngine.Random.Range(0.5f, 1.5f);
                    m_instances[index].pitch = randPitch;
                }

                m_pVOHandle = index;
            }

            m_VOPriority = priority;
        }
    }

    public void StopSoundEffect(MelriLio_Enums.SFX soundID, int duration)
    {
        int index = (int)soundID;
        if(index >= m_clips.Length)
        {
            return;
        }

        // Clearing the music ID first stops Update from restarting the track on the next frame.
        if (soundID == m_musicID)
            m_musicID = MelriLio_Enums.SFX.COUNT;

        if(m_instances[index] != null)
        {
            m_instances[index].Stop();
            Destroy(m_instances[index].gameObject);
        }
    }

    public bool IsSoundEffectPlaying(MelriLio_Enums.SFX soundID )
    {
        int index = (int)soundID;
        if(index >= m_clips.Length)
        {
            return false;
        }

        if(m_instances[index] != null)
        {
            return true;
        }
        return false;
    }


    public void ChangeMusicVolume()
    {
        // With no music chosen, m_musicID is COUNT, which lies past the end of a COUNT-sized clip
        // table, so nothing changes.
        int index = (int)m_musicID;
        if (index >= m_clips.Length)
            return;

        if (m_instances[index] != null)
        {
            m_instances[index].volume = m_clips[index].m_volume * m_musicModifier;
        }
    }

    public void ChangeSFXVolume()
    {
        int musicIndex = (int)m_musicID;

        for (int i = 0; i < m_instances.Length; ++i)
        {
            // Skips the music slot so only effects and speech follow the SFX level.
            if (i != musicIndex)
            {
                if (m_instances[i] != null)
                {
                    m_instances[i].volume = m_clips[i].m_volume * m_sfxModifier;
                }
            }
        }
    }

    private AudioSource PlayAudioClip(AudioClip clip, Vector3 position, float volume, bool loop, bool pauseable)
    {
        GameObject instance = new GameObject();
     	instance.transform.position = position;
        AudioSource source = instance.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        // Non-pauseable sources ignore AudioListener.pause and keep playing while the game's audio
        // is paused.
        source.ignoreListenerPause = !pauseable;
        source.maxDistance = 8f;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.Play();

        // Looping sources are never destroyed here, so only StopSoundEffect removes them.
        if(loop == false)
            Destroy(instance, clip.length);

        return source;
    }

    public void PlayMusic(MelriLio_Enums.SFX musicID)
    {
        // The new track is only recorded here and Update starts it on the next frame; asking for
        // the current track again leaves it playing.
        if(m_musicID != musicID)
            StopSoundEffect(m_musicID, 1);
        m_musicID = musicID;
    }

    public void PauseMusic(bool pause)
    {
        int index = (int)m_musicID;
        if(index >= (int)MelriLio_Enums.SFX.COUNT)
            return;
        if(pause == true)
        {
            if(index < m_instances.Length && m_instances[index] != null)
            {
                m_instances[index].Pause();
            }
        }
        else
        {
            if(index < m_instances.Length && m_instances[index] != null)
            {
                m_instances[index].Play();
            }
        }
    }
    
    public void SetMusicVolume(float newVolume)
    {
        m_musicModifier = newVolume;
        ChangeMusicVolume();
        SaveChanges();
    }

    public void SetSFXVolume(float newVolume)
    {
        m_sfxModifier = newVolume;
        ChangeSFXVolume();
        SaveChanges();
    }

    public void ToggleMusic(bool nOn)
    {
        // Switching on or off resets the level to full or zero, replacing any earlier slider
        // value, and SetMusicVolume saves the result.
        m_bMusicEnabled = nOn;
        if(nOn == true)
            SetMusicVolume(1);
        else
            SetMusicVolume(0);
    }

    public void ToggleSFX(bool nOn)
    {
        m_bSFXEnabled = nOn;
        if(nOn == true)
            SetSFXVolume(1);
        else
            SetSFXVolume(0);
        SaveChanges();
    }

    public void SaveChanges()
    {
        PlayerPrefs.SetFloat("musicVolume", m_musicModifier);

        PlayerPrefs.SetFloat("sfxVolume", m_sfxModifier);

        PlayerPrefs.SetInt("musicEnabled", Convert.ToInt32(m_bMusicEnabled));

        PlayerPrefs.SetInt("SFXEnabled", Convert.ToInt32(m_bSFXEnabled));
    }
}
