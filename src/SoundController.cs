/*
 * Plays music and sound effects through a static Instance that other scripts call, such as the
 * upgrades menu for its ok and error sounds. Sound effects play only while a flag read from the
 * "SFX" preference is set, and only the value 3, which is also the default, sets it. Stopping a
 * sound and setting music volume ignore that flag.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController Instance;
    public AudioSource okSound;
    public AudioSource errorSound;
    public AudioSource music;
    private bool soundEnabled = true;
    private bool musicEnabled = true;

    private void Start()
    {
        // Destroys an existing object named LevelMusic(Clone), if one is found, before this
        // object's music starts.
        if (GameObject.Find("LevelMusic(Clone)"))
        {
            Destroy(GameObject.Find("LevelMusic(Clone)"));
        }
        Instance = this;
        if (musicEnabled)
            music.Play();
        soundEnabled = (PlayerPrefs.GetInt("SFX", 3) == 3);
    }

    public void PlaySound(AudioSource sound)
    {
        if (soundEnabled)
            sound.Play();
    }

    public void PlayRandomSound(AudioSource[] sounds)
    {
        if (soundEnabled)
        {
            int i = Random.Range(0, sounds.Length);
            sounds[i].Play();
        }
    }

    public void StopSound(AudioSource sound)
    {
        sound.Stop();
    }

    public void SetMusicVolume(float v)
    {
        if (music)
            music.volume = v;
    }

    /// <summary>
    /// Re-reads the "SFX" preference so that a changed setting applies to later PlaySound and
    /// PlayRandomSound calls.
    /// </summary>
    public void SetSoundEnabled()
    {
        soundEnabled = (PlayerPrefs.GetInt("SFX", 3) == 3);

    }
}
