using UnityEngine;

public class ControllSound : MonoBehaviour
{
    public static ControllSound cs;
    public AudioClip[] clips;

    void Awake()
    {
        cs = this;
    }

    /// <summary>
    /// Plays the clip at the value's ordinal in SoundGame through this object's AudioSource.
    /// </summary>
    public void PlaySound(SoundGame sound)
    {
        GetComponent<AudioSource>().PlayOneShot(clips[(int)sound]);
    }
}
