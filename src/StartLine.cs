/*
 * Marks a trigger volume as start, checkpoint or finish, and more than one flag can act on the
 * same entry. Its particles are paused at load and played on every entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartLine : MonoBehaviour
{
    public AudioClip sfxClip;
    [SerializeField] private List<ParticleSystem> particles;
    [SerializeField] private CarGame carGame;
    [SerializeField] private bool Checkpoint;
    [SerializeField] private bool Start;
    [SerializeField] private bool Finish;

    private void Awake()
    {
        for (int i = 0, c = particles.Count; i < c; i++)
        {
            particles[i].Pause();
        }
    }

    private void OnTriggerEnter()
    {
        // Starts the race only once, while carGame reports it isn't started yet.
        if (Start && !carGame.IsStarted())
        {
            FlagManager.Instance.StartRace();
            carGame.TriggerStart();
        }

        if (Checkpoint)
        {
            carGame.TriggerCheckpoint();
        }

        if (Finish)
        {
            carGame.TriggerFinish();
            AudioManager.Instance.shortEffects.Play(sfxClip, s =>
            {
                s.volume = 0.1f;
            }, true);
        }

        // Plays the particles on every entry, even when no flag is set.
        for (int i = 0, c = particles.Count; i < c; i++)
        {
            particles[i].Play();
        }
    }
}
