/*
 * Plays one of the clips when this object hits something fast enough, louder for harder impacts.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnCollisionSound : MonoBehaviour
{
    public bool onlyOnSolid;
    public float volume = 1;
    public List<AudioClip> clips;
    public float velocityThreshold = 3;
    public float velocityMaxVolume = 50;
    private float nextSound;

    private void OnCollisionEnter(Collision col)
    {
        // With onlyOnSolid set, hits against anything carrying a rigidbody are ignored.
        if (onlyOnSolid && col.rigidbody != null)
        {
            return;
        }

        var relativeVelocity = col.relativeVelocity.magnitude;
        if (!(relativeVelocity > velocityThreshold))
        {
            return;
        }

        if (Time.time < nextSound)
        {
            return;
        }

        // Allows at most one sound every 0.06 seconds.
        nextSound = Time.time + 0.06f;

        // With a speed of 13, threshold 3 and max 50, vol is 10/50 = 0.2 plus up to 0.1 of jitter;
        // a contact over 0.2 below the pivot cuts it to a tenth.
        var vol = (relativeVelocity - velocityThreshold) / velocityMaxVolume 
            + Random.Range(-0.1f, 0.1f);
        var grndThresh = 0.2f;
        if (col.contacts[0].point.y < transform.position.y - grndThresh)
        {
            vol *= 0.1f;
        }
        AudioManager.Instance.shortEffects.Play(clips, s =>
        {
            s.volume = vol * volume;
            s.pitch = Random.Range(0.8f, 1.2f);
        }, true);
    }
}
