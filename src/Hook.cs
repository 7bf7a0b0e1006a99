/*
 * Draws and steers a grappling pole from sourcePos to a target that moves over time. In straight
 * mode, Update eases currentTargetPos toward targetPos each frame. It then refines the contact
 * point targetRayPos with whichever raycasts are enabled, puts the anchor there and stretches this
 * object into a beam from sourcePos. Otherwise the line renderer is laid over the ground instead.
 * StartAiming, StopAiming and MoveRetract drive a throw, land and pull-back cycle, and they share
 * the didRetractPole and grapplerLift state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hook : MonoBehaviour
{
    [SerializeField] private List<AudioClip> sfxDown;
    [SerializeField] private List<AudioClip> sfxThrow;
    [SerializeField] private LineRenderer lineRenderer;
    [SerializeField] private Transform grapplingAnchor;
    [SerializeField] private Transform mouseCursor;
    [SerializeField] private ParticleSystem grapplingParticles;
    private Renderer grapplingAnchorRender;
    public Vector3 targetPos;
    public Vector3 currentTargetPos;
    public Vector3 sourcePos;
    /// <summary>
    /// Set by RetractPole and cleared by StartAiming; while it is set, the next StartAiming
    /// restarts the throw from sourcePos.
    /// </summary>
    public bool didRetractPole;
    public Renderer render;
    public float retractSpeed = 1f;
    /// <summary>
    /// The surface point the pole ends at; Update resets it to currentTargetPos each straight frame
    /// before the optional casts adjust it.
    /// </summary>
    private Vector3 targetRayPos;
    private Vector3 grapplerLift = Vector3.zero;
    [SerializeField] private bool targetCast;
    [SerializeField] private bool checkObstacle;
    [SerializeField] private bool groundCast;
    [SerializeField] private bool straight = true;

    private void Awake()
    {
        Cursor.lockState = CursorLockMode.Confined;
        render = GetComponentInChildren<Renderer>();
        grapplingAnchorRender = grapplingAnchor.GetComponent<Renderer>();
        // Needs grapplingAnchorRender assigned on the line above, so the pole starts hidden.
        HidePole();
    }

    private void TargetCast()
    {
        // Casts straight down for 100 units from 10 units above, so it finds surfaces from 10
        // above to 90 below the target; on a miss targetRayPos keeps the value Update gave it.
        if (Physics.Raycast(currentTargetPos + 10 * Vector3.up, Vector3.down, out var hit, 100))
        {
            targetRayPos = hit.point;
        }
    }

    private void GroundCast()
    {
        if (Physics.Raycast(currentTargetPos + 10 * Vector3.up, Vector3.down, out var hit, 100))
        {
            targetRayPos = hit.point;
            // Pins the height to 1 whatever the ground height, keeping only the hit's x and z.
            targetRayPos.y = 1;
        }
    }

    private void CheckObstacle()
    {
        // Clips the point to the first collider on the Default layer between sourcePos and it, so
        // the pole stops at whatever is in the way.
        if (Physics.Raycast(sourcePos, targetRayPos - sourcePos, out var hit, 100, 1 << LayerMask.NameToLayer("Default")))
        {
            targetRayPos = hit.point;
        }
    }

    private void LineCast()
    {
        if (lineRenderer == null)
        {
            return;
        }

        for (var i = 0; i < lineRenderer.numPositions; i++)
        {
            // Splits the span into numPositions - 1 equal steps, so the last point sits over
            // currentTargetPos; a point whose ray misses keeps its previous position.
            var dir = (currentTargetPos - sourcePos) / (lineRenderer.numPositions - 1);
            if (Physics.Raycast(sourcePos + dir * i + 10 * Vector3.up, Vector3.down, out var hit, 100,
                    1 << LayerMask.NameToLayer("Default")))
            {
                lineRenderer.SetPosition(i, hit.point + Vector3.up * 0.5f + hit.normal * 1.5f);
            }
        }
    }

    public void SetMouseCursor(Vector3 pos)
    {
        mouseCursor.transform.position = Vector3.MoveTowards(mouseCursor.transform.position, pos, 100 * Time.unscaledDeltaTime);
    }

    public void HidePole()
    {
        grapplingAnchorRender.enabled = false;
    }

    public void ShowPole()
    {
        grapplingAnchorRender.enabled = true;
    }

    public bool MoveRetract()
    {
        // Pulls targetPos back at 100 units per second of unscaled time; a target 50 units out
        // reaches the 2-unit threshold after about 0.48 seconds and then reports true.
        targetPos = Vector3.MoveTowards(targetPos, sourcePos, 100 * Time.unscaledDeltaTime);
        if (Vector3.Distance(targetPos, sourcePos) < 2)
        {
            RetractPole();
            return true;
        }

        return false;
    }

    public void RetractPole()
    {
        didRetractPole = true;
        HidePole();
        render.enabled = false;
    }

    public void StartAiming()
    {
        if (didRetractPole)
        {
            // Restarts a retracted throw from the source so the pole doesn't jump out from its old
            // end point.
            targetPos = currentTargetPos = sourcePos;
        }

        didRetractPole = false;
        ShowPole();
        render.enabled = true;
        // Raises the anchor and the beam end one unit while aiming; StopAiming drops it back to
        // zero.
        grapplerLift = Vector3.up;
        AudioManager.Instance.shortEffects.Play(sfxThrow, s =>
        {
            s.volume = Random.Range(0.1f, 0.15f);
            s.pitch = Random.Range(0.95f, 1.1f);
        }, true);
    }

    public void StopAiming()
    {
        grapplerLift = Vector3.zero;
        AudioManager.Instance.shortEffects.Play(sfxDown, s =>
        {
            s.volume = Random.Range(0.06f, 0.1f);
            s.pitch = Random.Range(0.95f, 1.1f);
        }, true);

        // The particles burst 0.7 below the last contact point that Update computed.
        grapplingParticles.transform.position = targetRayPos + Vector3.down * 0.7f;
        grapplingParticles.Play();
    }

    public bool IsRetracted()
    {
        return didRetractPole;
    }

    private void Update()
    {
        if (straight)
        {
            // Moves at 320 units per second of unscaled time, so the pole keeps pace even when the
            // time scale is slowed.
            currentTargetPos = Vector3.MoveTowards(currentTargetPos, targetPos, 320 * Time.unscaledDeltaTime);
            targetRayPos = currentTargetPos;

            if (targetCast)
            {
                TargetCast();
            }

            if (checkObstacle)
            {
                CheckObstacle();
            }

            // GroundCast runs last and recasts from currentTargetPos, so when enabled it overrides
            // any obstacle clip with the ground point.
            if (groundCast)
            {
                GroundCast();
            }

            grapplingAnchor.transform.position = targetRayPos + grapplerLift;

            // Takes the beam midpoint raised by half the lift; facing sourcePos and scaling z to
            // the distance spans the gap, so points 20 apart give a z scale of 20.
            transform.position = (targetRayPos + sourcePos + grapplerLift) / 2f;
            transform.LookAt(sourcePos);
            transform.localScale = new Vector3(0.1f, 0.1f, (targetRayPos - sourcePos).magnitude);
        }
        else
        {
            LineCast();
        }
    }
}
