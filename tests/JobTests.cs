/*
 * Tests the race scene's behaviours on a fresh Race for each test, since xUnit makes a new
 * instance per test. Console output, where the stub audio sources write one line per sound, is
 * captured so that sounds and their volumes can be matched. Most tests move the car or the pole,
 * step frames with Race.Run, then check positions, emitter flags, timer digits or printed sounds.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class JobTests
{
    private readonly Race race = new Race();
    private readonly StringWriter sounds = new StringWriter();
    private readonly Hook hook;
    private readonly Rigidbody car;
    private readonly Timer timer;

    public JobTests()
    {
        hook = race.hook.GetComponent<Hook>();
        car = race.car.GetComponent<Rigidbody>();
        timer = race.timer.GetComponent<Timer>();
        Application.isMobilePlatform = false;
        // The Race field is built before this line runs, so nothing printed during its
        // construction lands in sounds; the ^ in the short-effects test relies on that.
        Console.SetOut(sounds);
    }

    [Fact]
    public void AimingMovesTheLiftedTipAndStopsAtAWall()
    {
        car.position = new Vector3(0, 0.5f, 100);
        Aim(new Vector3(0, 0, 200));
        hook.SetMouseCursor(hook.targetPos);
        Assert.Equal(new Vector3(0, 1, 32), race.anchor.transform.position);
        Assert.Equal(10, race.cursor.transform.position.z, 3);
        race.Run(1);
        // 149 is the near face of the wall box, which spans z 149 to 151.
        Assert.Equal(149, race.anchor.transform.position.z, 3);
        Assert.Contains("sound pole throw", sounds.ToString());
    }

    [Fact]
    public void LineModeLaysThePoleOnTheGroundUpToTheTarget()
    {
        Race.Set(hook, "straight", false);
        hook.sourcePos = car.position;
        hook.currentTargetPos = new Vector3(0, 0, 14);
        race.Run(0.1f);
        Assert.Equal(new Vector3(0, 2, 14), race.line.GetComponent<LineRenderer>().GetPosition(7));
    }

    [Fact]
    public void LandingPlaysTheDropAndSpawnsParticlesUnderTheLandingPoint()
    {
        Aim(new Vector3(0, 0, 20));
        hook.StopAiming();
        Assert.Equal(new Vector3(0, -0.7f, 20), race.particles.transform.position);
        Assert.True(race.particles.GetComponent<ParticleSystem>().isEmitting);
        Assert.Contains("sound pole down", sounds.ToString());
    }

    [Fact]
    public void RetractingEndsWithinTwoUnitsAndTheNextThrowStartsAtTheSource()
    {
        Aim(new Vector3(0, 0.5f, 11));
        Assert.False(hook.IsRetracted());
        Assert.True(hook.MoveRetract());
        Assert.True(hook.IsRetracted());
        Assert.False(hook.render.enabled);
        hook.StartAiming();
        Assert.Equal(hook.sourcePos, hook.currentTargetPos);
    }

    [Fact]
    public void ImpactVolumeFollowsSpeedAndGroundIsRateLimitedAndSkipsRigidbodiesOnlyOnSolid()
    {
        // Time.time is moved by hand between hits because no frames run here; the first two hits
        // share one time.
        Hit(28, 0.5f, null);
        Hit(28, 0.5f, null);
        Time.time += 0.1f;
        Hit(28, 0, null);
        Time.time += 0.1f;
        Hit(3, 0.5f, null);
        race.car.GetComponent<OnCollisionSound>().onlyOnSolid = true;
        Hit(28, 0.5f, race.windmill.GetComponent<Rigidbody>());
        Time.time += 0.1f;
        Hit(28, 0.5f, null);
        var volumes = Volumes();
        Assert.Equal(3, volumes.Length);
        Assert.InRange(volumes[0], 0.4f, 0.6f);
        Assert.InRange(volumes[1], 0.04f, 0.06f);
    }

    [Fact]
    public void SkidPlaysNearTheGroundAndPausesInTheAir()
    {
        race.Run(0.1f);
        // The car starts at (0, 0.5, 0) over the first ground box, whose top is at y 0.
        Assert.Equal(new Vector3(0, 0.1f, 0), race.skid.transform.position);
        Assert.Equal(Vector3.forward, race.skid.transform.forward);
        Assert.True(race.skid.GetComponent<ParticleSystem>().isEmitting);
        // z 65 lies in the gap between the ground boxes, which end at 60 and resume at 75, so
        // nothing is below.
        car.position = new Vector3(0, 0.5f, 65);
        race.Run(0.1f);
        Assert.False(race.skid.GetComponent<ParticleSystem>().isEmitting);
    }

    [Fact]
    public void SkidIgnoresCollidersOutsideItsMask()
    {
        // Layer 9 only; the boxes stay on layer 0, so Raycast's mask test drops every one.
        Race.Set(race.skid.GetComponent<SkidEmitter>(), "raycastMask", new LayerMask { value = 1 << 9 });
        race.Run(0.1f);
        Assert.False(race.skid.GetComponent<ParticleSystem>().isEmitting);
    }

    [Fact]
    public void CameraLeadsTheCarEasesForwardOnceStartedResetsAndFollowsTheHookOnMobile()
    {
        car.velocity = new Vector3(0, 0, 20);
        // 0.5 s at 20 units/s puts the car at z 10, on the start line, which counts as crossed.
        race.Run(0.5f);
        Assert.Equal(10 + 16 + 5, race.camera.transform.position.z, 3);
        race.camera.GetComponent<SmoothFollow>().Reset();
        car.velocity = Vector3.zero;
        race.Run(0.5f);
        Assert.Equal(10 + 5, race.camera.transform.position.z, 3);
        Application.isMobilePlatform = true;
        Aim(new Vector3(0, 0, 40));
        race.Run(0.5f);
        // Halfway between the car at 10 and the tip at 40, plus the offset eased 11 since the start.
        Assert.Equal(25 + 11, race.camera.transform.position.z, 2);
    }

    [Fact]
    public void CrossingTheStartLineStartsTheRaceOnce()
    {
        var starts = 0;
        FlagManager.Instance.OnStartRace += () => starts++;
        car.velocity = new Vector3(0, 0, 100);
        // 100 units/s for 0.1 s lands exactly on the start line at z 10, short of the checkpoint
        // at 50.
        race.Run(0.1f);
        Assert.True(race.game.GetComponent<CarGame>().IsStarted());
        Assert.True(race.lines[0].GetComponent<ParticleSystem>().isEmitting);
        car.velocity = Vector3.zero;
        race.Run(30.5f);
        // A second start trigger; the count of one and the digits show that the first start
        // stands.
        race.lines[0].SendMessage("OnTriggerEnter");
        race.Run(1);
        Assert.Equal(1, starts);
        // Time.time advanced before the trigger in the first frame, so 30.5 s and 1 s later, 31.5
        // s have passed, shown as 31.
        Assert.Equal("0031", race.Digits());
    }

    [Fact]
    public void FinishCountsOnlyAfterTheCheckpoints()
    {
        race.lines[0].SendMessage("OnTriggerEnter");
        // A finish before the checkpoint is ignored, since CarGame's checkpoints is 1.
        race.lines[2].SendMessage("OnTriggerEnter");
        Assert.True(race.game.GetComponent<CarGame>().IsStarted());
        race.lines[1].SendMessage("OnTriggerEnter");
        race.lines[2].SendMessage("OnTriggerEnter");
        Assert.False(race.game.GetComponent<CarGame>().IsStarted());
        Assert.Equal(Color.white, timer.restart.color);
        Assert.Contains("sound Finish volume 0.10", sounds.ToString());
    }

    [Fact]
    public void TimerShowsMinutesAndSecondsAndTintsWhenSlowed()
    {
        race.lines[0].SendMessage("OnTriggerEnter");
        race.Run(67.5f);
        // 67.5 s truncates to 67: one minute and seven seconds.
        Assert.Equal("0107", race.Digits());
        Time.timeScale = 0.2f;
        // At timeScale 0.2 this frame is a 0.02 s step.
        race.Run(0.1f);
        Assert.Equal(0.5f, timer.pos0.color.g, 3);
    }

    [Fact]
    public void WindmillSpinHoversAroundRotationSpeed()
    {
        race.Run(0.02f, 100);
        Assert.InRange(race.windmill.GetComponent<Rigidbody>().angularVelocity.z, 1.96f, 2.04f);
    }

    [Fact]
    public void ShortEffectsPlayAClipFromTheListWithTheCallersSettings()
    {
        var clips = new List<AudioClip> { new AudioClip { name = "a" }, new AudioClip { name = "b" } };
        // The pool starts at its first source, the first AudioSource added to the game object,
        // which the last assert reads.
        AudioManager.Instance.shortEffects.Play(clips, s => (s.volume, s.pitch) = (0.3f, 0.9f), false);
        Assert.Matches("^sound [ab] volume 0.30 pitch 0.90", sounds.ToString());
        Assert.Contains(race.game.GetComponent<AudioSource>().clip, clips);
    }

    private void Aim(Vector3 target)
    {
        // Aims from the car's position, then runs one 0.1 s frame so the components update.
        hook.sourcePos = car.position;
        hook.targetPos = target;
        hook.StartAiming();
        race.Run(0.1f);
    }

    private void Hit(float speed, float contactHeight, Rigidbody other)
    {
        race.car.SendMessage("OnCollisionEnter", new Collision
        {
            rigidbody = other,
            relativeVelocity = new Vector3(0, 0, speed),
            contacts = new[] { new ContactPoint { point = new Vector3(0, contactHeight, 1) } }
        });
    }

    private float[] Volumes()
    {
        // Reads every printed volume, in order, from all captured output.
        return Regex.Matches(sounds.ToString(), "volume (\\S+)").Select(m => float.Parse(m.Groups[1].Value)).ToArray();
    }
}
