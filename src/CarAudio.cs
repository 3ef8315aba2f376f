/*
 * Plays car sounds from CarEngine state. Start loops the engine clip only when a clip is set and
 * SoundPlayer.Enabled is on. Update then bends the loop's pitch with speed or engine power, and
 * collision callbacks play one-shots on a second source. Leaving a ground-tagged collider plays
 * the jump-start clip, touching one plays the landing clip, and any other contact plays a random
 * hit clip.
 */
using UnityEngine;

public class CarAudio : MonoBehaviour
{
    public AudioSource engineSource;
    public AudioSource audioSource;
    public AudioClip engineLoop;
    public AudioClip jumpStart;
    public AudioClip jumpEnd;
    public AudioClip[] hits;
    private CarEngine CE;

    // Use this for initialization
    void Start()
    {
        CE = GetComponent<CarEngine>();
        if (engineLoop && SoundPlayer.Enabled)
        {
            engineSource.clip = engineLoop;
            engineSource.loop = true;
            engineSource.Play();
        }

        // With sound off the engine loop never starts, and this component stays disabled.
        this.enabled = SoundPlayer.Enabled;
    }

    // Update is called once per frame
    void Update()
    {
        if (engineSource.isPlaying)
        {
            // Gears 2 and up follow RelativeSpeed and lower gears follow RelativeEnginePower, so
            // the pitch never drops below 0.5. A RelativeSpeed of 1.67 gives about 2.17, and the
            // clamp only acts at the 2.5 end.
            float enginePitch = CE.CurrentGear >= 2 ? 0.5f + Mathf.Abs(CE.RelativeSpeed) : 0.5f + Mathf.Abs(CE.RelativeEnginePower);
            enginePitch = Mathf.Clamp(enginePitch, -2.5f, 2.5f);
            engineSource.pitch = enginePitch;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Collision messages reach disabled components too.
        if (!enabled)
        {
            return;
        }
        if (col.transform.tag == "ground")
        {
            if (jumpEnd)
            {
                audioSource.PlayOneShot(jumpEnd);
            }
        }
        else
        {
            if (hits.Length > 0)
            {
                // Range with int arguments excludes the upper bound, so every clip in hits can be
                // picked.
                AudioClip hit = hits[Random.Range(0, hits.Length)];
                audioSource.PlayOneShot(hit);
            }
        }
    }

    void OnCollisionExit(Collision col)
    {
        if (!enabled)
        {
            return;
        }
        if (col.transform.tag == "ground")
        {
            if (jumpStart)
            {
                audioSource.PlayOneShot(jumpStart);
            }
        }
    }
}
