/*
 * Plays sound effects through the AudioSource components on this object's children, looked up by
 * SoundType. Awake collects the sources, and Start fills allClip in the same order as the
 * SoundType members, so a member's integer value is its clip's index. One-shot effects take the
 * first idle source. Source 0 also serves as a looping channel, and source 6 carries the drift
 * sound. The player's IsSound and IsShock settings in GameManager's PlayData gate playback and
 * vibration.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    List<AudioClip> allClip;
    public AudioClip carOverClip;
    public AudioClip buildHouseClip;
    public AudioClip onButtonClickClip;
    public AudioClip carDriftClip;
    public AudioClip carEnginelClip;
    public AudioClip carHitClip;
    public AudioClip confettiClip;
    public AudioClip carHornClip;
    public AudioClip winClip;
    public AudioClip seaClip;
    public AudioClip levelUpClip;
    public AudioClip womanClip;
    public AudioClip failClip;
    public AudioClip collectCoinClip;
    public AudioClip RacingCarWin;
    public AudioClip RacingCarDraw;
    public AudioClip RacingCarFail;

    public AudioSource[] audioSources;


    private void Awake()
    {
        Instance = this;
        audioSources = GetComponentsInChildren<AudioSource>();
    }

    void Start()
    {
        // The Add order must match SoundType exactly. For example, SoundType.UIFlyHb has value 9
        // and so plays seaClip. Calls that arrive before Start runs find allClip still null.
        allClip = new List<AudioClip>();
        allClip.Add(carOverClip);
        allClip.Add(buildHouseClip);
        allClip.Add(onButtonClickClip);
        allClip.Add(carDriftClip);
        allClip.Add(carEnginelClip);
        allClip.Add(carHitClip);
        allClip.Add(confettiClip);
        allClip.Add(carHornClip);
        allClip.Add(winClip);
        allClip.Add(seaClip);
        allClip.Add(levelUpClip);
        allClip.Add(womanClip);
        allClip.Add(failClip);
        allClip.Add(collectCoinClip);
        allClip.Add(RacingCarWin);
        allClip.Add(RacingCarDraw);
        allClip.Add(RacingCarFail);

    }

    /// <summary>
    /// Scans the pool in order and hands the clip to the first source that is not playing. If every
    /// source is busy, the clip is dropped.
    /// </summary>
    void PlaySource(AudioClip clip)
    {
        foreach (var item in audioSources)
        {
            if (!item.isPlaying)
            {
                item.clip = clip;
                item.Play();
                return;
            }
        }
    }

    //播放声音
    public void PlaySourceEffect(SoundType soundType)
    {
        // Vibration is checked before the sound setting, so it still fires when sound is off.
        if (GameManager.Instance.data.IsShock)
        {

            ControlsBase<AdControl>.Instance.Vibrate();

        }
        if (!GameManager.Instance.data.IsSound)
        {
            return;
        }
        PlaySource(allClip[(int)soundType]);
    }

    public void PlaySourceLoop(SoundType soundType)
    {
        if (!GameManager.Instance.data.IsSound)
        {
            return;
        }
        // While looping, source 0 reports isPlaying, so PlaySource skips it until StopSourceLoop
        // runs.
        audioSources[0].loop = true;
        audioSources[0].playOnAwake = false;
        audioSources[0].clip = allClip[(int)soundType];
        audioSources[0].Play();
    }

    public void StopSourceLoop( )
    {

        // Clearing loop after stopping returns source 0 to the pool that PlaySource draws from.
        audioSources[0].Stop();
        audioSources[0].loop = false;
  
    }

    public void PlaCarDrift()
    {
        if (!GameManager.Instance.data.IsSound)
        {
            return;
        }
        // Needs at least seven child sources. PlayOneShot leaves the source's clip unchanged.
        audioSources[6].PlayOneShot(carDriftClip, 1f);

    }
    public void StopCarDrift()
    {
        audioSources[6].Stop();
    }

}

public enum SoundType
{
    CarOver,
    CarBuild,
    OnButtonClick,
    CarDrift,
    CarEnginel,
    CarHit,
    Confetti,
    CarHorn,
    Win,
    UIFlyHb,
    UpgradeSuccess,
    UIFlyWoman,
    Fail,
    CollectCoin,
    RacingCarWin,
    RacingCarDraw,
    RacingCarFail

}
