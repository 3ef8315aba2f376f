using UnityEngine;

/// <summary>
/// Plays the level's named clips through the AudioSource on the same object.
/// </summary>
public class SoundPlayer : MonoBehaviour
{
    public static bool Enabled = true;
    private static SoundPlayer instance;
    public AudioClip[] Clips;
    private AudioSource source;

    void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
    }

    public static void PlaySound(string name)
    {
        if (!Enabled)
        {
            return;
        }
        foreach (AudioClip clip in instance.Clips)
        {
            if (clip.name == name)
            {
                instance.source.PlayOneShot(clip);
            }
        }
    }
}
