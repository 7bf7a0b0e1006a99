/*
 * Holds a static instance set in Awake and a pool of audio sources: Play picks a random clip,
 * takes the next source in rotation, lets the caller's setup adjust it, then plays it once or as
 * its clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    public SourcePool shortEffects;

    private void Awake()
    {
        Instance = this;
    }

    // Takes its sources in turn, so a new sound cuts the oldest one rather than the latest.
    [System.Serializable]
    public class SourcePool
    {
        [SerializeField] private List<AudioSource> sources;
        private int next;

        public void Play(List<AudioClip> clips, System.Action<AudioSource> setup, bool oneShot)
        {
            // The int Range excludes its max, so any index from 0 to Count - 1 can be picked.
            Play(clips[Random.Range(0, clips.Count)], setup, oneShot);
        }

        public void Play(AudioClip clip, System.Action<AudioSource> setup, bool oneShot)
        {
            var source = sources[next];
            next = (next + 1) % sources.Count;
            setup(source);
            if (oneShot)
            {
                source.PlayOneShot(clip);
            }
            else
            {
                source.clip = clip;
                source.Play();
            }
        }
    }
}
