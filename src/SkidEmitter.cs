/*
 * Keeps a particle emitter on the ground under a target. Each frame it casts down from the target,
 * then plays and places the emitter on a hit, or pauses it when nothing is within range.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class SkidEmitter : MonoBehaviour
{
    [SerializeField] private LayerMask raycastMask;
    [SerializeField] private Transform target;
    private ParticleSystem emitter;

    private void Awake()
    {
        emitter = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        // Casts 1 unit down from target, against the layers in raycastMask only.
        if (Physics.Raycast(new Ray(target.position, Vector3.down), out var hit, 1, raycastMask))
        {
            if (!emitter.isEmitting)
            {
                emitter.Play();
            }

            // Lifts the emitter 0.1 off the surface and turns its up axis to the surface normal
            // while keeping its facing.
            transform.position = hit.point + hit.normal * 0.1f;
            transform.LookAt(transform.position + transform.forward, hit.normal);
        }
        else if (emitter.isEmitting)
        {
            // Pause freezes the particles already emitted rather than clearing them.
            emitter.Pause();
        }
    }
}
