/*
 * Moves the camera smoothly toward a point: the hook on mobile, otherwise the car. Once the race
 * starts, an offset is added that grows toward 12 units forward.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    [SerializeField] private StartLine startline;
    [SerializeField] private Transform targetHook;
    [SerializeField] private Rigidbody targetCar;
    Vector3 vel;
    private Vector3 offset = Vector3.zero;
    private bool isStarted;
    private Vector3 lastHookPosition;

    private void Start()
    {
        FlagManager.Instance.OnStartRace += () => isStarted = true;
    }

    public void Reset()
    {
        offset = Vector3.zero;
    }

    private void LateUpdate()
    {
        if (isStarted)
        {
            // Grows at 10 units per second of unscaled time, reaching 12 after 1.2 seconds; Reset
            // clears it, but it grows back because isStarted stays true.
            offset = Vector3.MoveTowards(offset, Vector3.forward * 12, 10 * Time.unscaledDeltaTime);
        }

        transform.position = Vector3.SmoothDamp(transform.position, GetTargetPos(),
            ref vel, 0.5f, 1000, Time.deltaTime);
    }

    private Vector3 GetTargetPos()
    {
        if (Settings.IsMobile() && targetHook != null)
        {
            lastHookPosition = targetHook.position;
            return targetHook.position + offset;
        }

        // Leads the car by 0.8 seconds of its velocity, so at 20 units per second the camera aims
        // 16 units ahead.
        return targetCar.position + targetCar.velocity * 0.8f + offset;
    }
}
