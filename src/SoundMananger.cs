/*
 * Plays background music and effect sounds through the AudioSource children found in Awake. Source
 * 0 is reserved for music and the rest are used for effects. Clips load lazily from the Sound
 * folder by enum name and are cached. Mute silences effects only; music is controlled separately
 * through OnControlBgSound.
 */
using UnityEngine;

public class SoundMananger :MonoBehaviour
{
    public static  SoundMananger Instance;

    private AudioSource[] audioSourcesArray;
    /// <summary>
    /// Cache indexed by the enum's numeric value, so values must stay below 30.
    /// </summary>
    private AudioClip[] audioClipsArray = new AudioClip[30];
    private AudioClip bgMusicClip;

    private bool isMute;
    public  bool IsMute
    {
        set
        {
            this.isMute = value;
        }
    }

    void Awake()
    {
        Instance = this;
        audioSourcesArray = transform.GetComponentsInChildren<AudioSource>();
	}

    /// <summary>
    /// 播放背景音乐
    /// </summary>
	public void OnPlayBgMusic()
    {
        string name = EnumAudioClipName.BgMusic.ToString();

        if (bgMusicClip == null)
        {
            bgMusicClip = Resources.Load<AudioClip>("Sound/" + name);
        }

        if (bgMusicClip != null)
        {
            audioSourcesArray[0].clip = bgMusicClip;
        }

        // Plays even if loading failed and no clip was set; the source then uses whatever clip it
        // already had, if any.
        audioSourcesArray[0].Play();
    }

    /// <summary>
    /// 控制背景音乐
    /// </summary>
    public void OnControlBgSound(bool isPlay)
    {
        if (isPlay)
        {
            OnPlayBgMusic();
        }
        else
        {
            audioSourcesArray[0].Stop();
        }
    }

    /// <summary>
    /// 播放动作音效
    /// </summary>
    /// <param name="clipName"></param>
    public void OnPlayActionSound(EnumAudioClipName clipName)
    {
        if(isMute)
        {
            return;
        }

        string name = clipName.ToString();
         AudioClip clip = audioClipsArray[(int)clipName];
        // A failed load leaves the slot null, so the load is tried again on the next request.
        if (clip == null)
        {
            clip = Resources.Load<AudioClip>("Sound/" + name);
            audioClipsArray[(int)clipName] = clip;
        }

        if (clip != null)
        {

            AudioSource audio = GetAudioSource();

            if (audio != null)
            {
                // PlayOneShot plays this clip without replacing the source's assigned clip.
                audio.PlayOneShot(clip);
            }
        }
    }

    /// <summary>
    /// 控制音量
    /// </summary>
    public void OnControlVoice(bool isMute)
    {
        this.isMute = isMute;

        if(isMute)
        {
            for (int i = 1; i < audioSourcesArray.Length; i++)
            {
                if (audioSourcesArray[i].isPlaying)
                {
                    audioSourcesArray[i].Stop();
                }
            }
        }
    }

    /// <summary>
    /// 从Audio组中找出一个空闲的Audio
    /// </summary>
    /// <returns></returns>
    private AudioSource GetAudioSource()
    {
        for (int index = 1; index < audioSourcesArray.Length; index++)
        {
            if (!audioSourcesArray[index].isPlaying)
            {
                return audioSourcesArray[index];
            }
        }

        // When every effect source is busy, the caller drops the sound.
        return null;
    }
}
