/*
 * Plays a list of clips with per-clip volumes, can chain them one after another, and derives a
 * colour from the live spectrum. Play and PlayOrStop pick a clip and fade it in through
 * SoundFader. Update then tracks progress, turns spectrum bands into baseColor and, when chaining
 * is on, starts a cross fade fadeTime seconds before the clip ends. The cross fade plays the next
 * clip on a second AudioSource, then swaps audioData to it and destroys the old one. Every access
 * to the source goes through getAudioData, which creates and fills it on demand.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Update also runs outside play mode, so the check values and colour are refreshed there as well.
/// </summary>
[ExecuteInEditMode]
public class SoundPlayer : MonoBehaviour {

    [System.Serializable]
    public class SoundPart
    {
        //Sound clip
        public AudioClip audioClip;

        [Range(0,1)]
        public float   Volume = 1;
    }

    [Header("audio clip")]
    public bool isContinous;
    public bool isRandom;
    public List<SoundPart> audioClipsVolumes;

    [Header("cross fade")]
    [Range(0, 10)]
    public float fadeTime;

    [Header("Random pitch")]
    public bool isRandomPitch;
    public float lowPitchRange = .75f;
    public float highPitchRange = 1.5f;

    [Header("Check values")]
    public float progress;
    public bool isPlaying;

    [Header("Color configurator")]
    [SerializeField] private Color baseColor = Color.white;
    public float multiplyRed   = 1.2142857f;
    public float multiplyGreen = 0.34f;
    public float multiplyBlue  = 0.54f;
    private float red;
    private float green;
    private float blue;
    private float spectrumMultiply = 1f;

    //Freq data
    float[] spectrum = new float[128];

    /// <summary>
    /// Lets Update chain to the next clip; it is set only when isContinous is on, and PlayOrStop
    /// clears it on stop.
    /// </summary>
    bool playnext;

    // Audio data
    AudioSource audioData;

    // Control
    int audioclipindex;
    /// <summary>
    /// Set while a cross fade runs, because Update keeps seeing timeLeft within fadeTime and would
    /// otherwise start one every frame.
    /// </summary>
    bool isFading;

    public void Play()
    {
        if (isRandomPitch) 
        {
            getAudioData().pitch = Random.Range(lowPitchRange, highPitchRange);
        }

        if (isRandom)
        {
            // The integer overload excludes the upper bound, so the index runs from 0 to Count-1.
            audioclipindex = Random.Range(0,audioClipsVolumes.Count);
        }
        else
        {
            audioclipindex = 0;
        }

        getAudioData().clip = audioClipsVolumes[audioclipindex].audioClip;
        // The callback sets the exact target volume, because per-frame steps can overshoot it or
        // fall short.
        SoundFader.Instance.FadeIn(getAudioData(), fadeTime, audioClipsVolumes[audioclipindex].Volume, ()=>
		{
            getAudioData().volume = audioClipsVolumes[audioclipindex].Volume;
		});

        if (isContinous)
            playnext = true;
    }

    public void PlayOrStop()
    {
        if (getAudioData().isPlaying == false)
        {
            if (isRandomPitch)
            {
                getAudioData().pitch = Random.Range(lowPitchRange, highPitchRange);
            }

            if (isRandom)
            {
                audioclipindex = Random.Range(0,audioClipsVolumes.Count);
            }
            else
            {
                audioclipindex = 0;
            }

            getAudioData().clip = audioClipsVolumes[audioclipindex].audioClip;
            SoundFader.Instance.FadeIn(getAudioData(), fadeTime, audioClipsVolumes[audioclipindex].Volume, ()=>
            {
                getAudioData().volume = audioClipsVolumes[audioclipindex].Volume;
            });

            if (isContinous)
                playnext = true;
        }
        else
        {
            // Cleared before stopping so that Update does not cross fade into another clip.
            if (isContinous)
                playnext = false;

            getAudioData().Stop();
        }  
    }

    void Update()
    {
        // Percentage of the clip played, then cut to two decimals by formatting and parsing:
        // 12.3456 becomes 12.35.
        progress = Mathf.Clamp01(getAudioData().time / getAudioData().clip.length) * 100;
        float timeLeft = getAudioData().clip.length - getAudioData().time;

        progress = float.Parse(progress.ToString("F2"));

        isPlaying = getAudioData().isPlaying;

        if (isPlaying)
        {
            AnalyzeMusic();
            UpdateColor();
        }

        

        if(playnext && !isFading && timeLeft <= fadeTime)
        {
            isFading = true;

            if(isRandom)
            {
                audioclipindex = Random.Range(0,audioClipsVolumes.Count);
            }
            else
            {
                // Sequential order wraps round: with three clips, index 2 goes to 3 and is reset
                // to 0.
                audioclipindex++;

                if(audioclipindex > (audioClipsVolumes.Count - 1))
                {
                     audioclipindex = 0;
                }
            }
        
            ManageCrossFade(audioClipsVolumes[audioclipindex].audioClip,()=>
            {
                // By now audioData is the new source; its clip and volume are set again to the
                // chosen part's values.
                getAudioData().clip = audioClipsVolumes[audioclipindex].audioClip;
                getAudioData().volume = audioClipsVolumes[audioclipindex].Volume;

                isFading = false;
            });
        }
    }

    void AnalyzeMusic()
    {
        //Analyze frequence and multiply with volume to isnure the same result no matter the volume position
        getAudioData().GetSpectrumData(spectrum,0,FFTWindow.Rectangular);
        // Dividing by the volume cancels it out, so a quieter source gives the same colour; at
        // zero volume the factor stays 1.
        spectrumMultiply = getAudioData().volume > 0f ? 1 / getAudioData().volume : 1f;
    }

    void UpdateColor()
    {
        // ROUGE

        red = 0f;

        // Bins 1 and 2 feed red; for example, a sum of 0.5 at volume 0.5 gives 0.5 × 1.2142857 × 2
        // ≈ 1.21, which is clamped to 1.
        for (int i = 1; i < 3; i++)
        {
            red += spectrum[i];
        }
        red *= multiplyRed * spectrumMultiply;

        // Each sum is clamped into the 0–1 colour range.
        if (red < 0f)
        {
            red = 0f;
        }else if (red > 1f)
        {
            red = 1f;
        }


        // VERT

        green = 0f;

        for (int i = 5; i < 26; i++)
        {
            green += spectrum[i];
        }
        green *= multiplyGreen * spectrumMultiply;

        if (green < 0f)
        {
            green = 0f;
        }
        else if (green > 1f)
        {
            green = 1f;
        }
        
        // BLEU
        
        blue = 0f;

        // Bins 36 to the end of the 128-bin array feed blue; bins 0, 3, 4 and 26 to 35 feed no
        // colour.
        for (int i = 36; i < spectrum.Length; i++)
        {
            blue += spectrum[i];
        }
        blue *= multiplyBlue * spectrumMultiply;

        if (blue < 0f)
        {
            blue = 0f;
        }
        else if (blue > 1f)
        {
            blue = 1f;
        }

        baseColor = new Color(red, green, blue);

    }

    void ManageCrossFade(AudioClip nextClip, System.Action callBack)
    {
        // A second source on the same object holds the next clip and starts muted until CrossFade
        // raises it to the current volume.
        AudioSource nextAudioSource = gameObject.AddComponent<AudioSource>();
        nextAudioSource.playOnAwake = false;

        nextAudioSource.clip = nextClip;
        nextAudioSource.volume = 0;

        SoundFader.Instance.CrossFade(getAudioData(),nextAudioSource, fadeTime, getAudioData().volume, ()=>
        {
            // Runs once the old source has faded out; the new source becomes audioData before the
            // old one is destroyed.
            var toDestroy = getAudioData();

            audioData = nextAudioSource;

            DestroyImmediate(toDestroy);

            if(callBack != null)
            callBack();
        });
    }

    // AudioSource managment

    AudioSource getAudioSource()
    {
        AudioSource res;

        // Reuses an existing AudioSource, or adds one that starts silent and does not play on
        // awake.
        if(GetComponent<AudioSource>() == null)
        {
            res =  gameObject.AddComponent<AudioSource>();

            res.volume = 0;
            res.playOnAwake = false;
        }
        else
        {
            res = GetComponent<AudioSource>();
        }

        return res;
    }

    AudioSource getAudioData()
    {
        if(audioData == null)
        {
            audioData = getAudioSource();
        }

        // Fills an empty clip from the current index so that Update can read clip.length.
        if(audioData.clip == null)
        {
            audioData.clip = audioClipsVolumes[audioclipindex].audioClip;
        }

        return audioData;
    }

    public Color GetColor(){ return baseColor; }
}
