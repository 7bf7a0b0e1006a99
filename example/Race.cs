// The start: does the engine's part for one race scene built in code, setting serialized fields as
// scene loading would, then runs frames while the car drives and the player throws the pole.
using System.Reflection;
using UnityEngine;

public class Race
{
    /// <summary>
    /// Every object made through Make, in creation order; Send walks this list, so each object gets
    /// Awake, Start and the per-frame messages in that order.
    /// </summary>
    private readonly List<GameObject> objects = new List<GameObject>();
    public readonly GameObject game, timer, car, hook, anchor, cursor, particles, line, camera, windmill, skid;
    public readonly GameObject[] lines;

    public static void Main()
    {
        var race = new Race();
        var car = race.car.GetComponent<Rigidbody>();
        var hook = race.hook.GetComponent<Hook>();
        // FlagManager.Instance is already set here because the constructor sent Awake to every
        // object.
        FlagManager.Instance.OnStartRace += () => Console.WriteLine("race started");
        car.velocity = new Vector3(0, 0, 20);
        // Nine frames of 0.1 s at 20 units/s move the car from z 0 to 18, past the start line at z
        // 10.
        race.Run(0.1f, 9, "driving");
        // With timeScale 0.2, each 0.1 s frame in Run becomes a 0.02 s step, so the car gains only
        // 0.4 units per frame.
        Time.timeScale = 0.2f;
        hook.sourcePos = car.position;
        hook.targetPos = car.position + new Vector3(0, 0, 40);
        hook.StartAiming();
        hook.SetMouseCursor(hook.targetPos);
        race.Run(0.1f, 2, $"aiming with time slowed, cursor at {race.cursor.transform.position}");
        Time.timeScale = 1;
        hook.StopAiming();
        race.Run(0.1f, 1, $"pole landed, particles at {race.particles.transform.position}");
        // MoveRetract is called once before each extra frame, and the loop stops on its first true
        // result.
        while (!hook.MoveRetract())
        {
            race.Run(0.1f);
        }

        race.Run(0.1f, 21, $"pole retracted {hook.IsRetracted()}, over the gap");
        race.Run(0.1f, 40, "past the finish");
        // No contacts are simulated, so the wall hit is sent by hand with the car's velocity and a
        // contact one unit ahead.
        race.car.SendMessage("OnCollisionEnter", new Collision
        {
            relativeVelocity = car.velocity,
            contacts = new[] { new ContactPoint { point = car.position + Vector3.forward } }
        });
        car.velocity = Vector3.zero;
        // Turns the private straight flag off and puts the target 14 units past the source before
        // the next frame.
        Set(hook, "straight", false);
        hook.currentTargetPos = hook.sourcePos + new Vector3(0, 0, 14);
        var line = race.line.GetComponent<LineRenderer>();
        race.Run(0.1f, 1, $"into the wall, restart prompt alpha {race.timer.GetComponent<Timer>().restart.color.a}");
        // Indices 0 and 7 are the first and last of the eight positions set on the line renderer
        // at construction.
        Console.WriteLine($"pole laid along the ground from {line.GetPosition(0)} to {line.GetPosition(7)}");
    }

    public Race()
    {
        // Time is static, so a value left by an earlier Race, such as Main's 0.2, is reset here.
        Time.timeScale = 1;
        // The grounds span z -50 to 60 and 75 to 155 with tops at y 0, leaving a gap from 60 to
        // 75; the wall's near face is at z 149.
        Box("ground", new Vector3(0, -0.5f, 5), new Vector3(20, 1, 110));
        Box("ground", new Vector3(0, -0.5f, 115), new Vector3(20, 1, 80));
        Box("wall", new Vector3(0, 5, 150), new Vector3(20, 10, 2));
        game = Make("game");
        var pool = new AudioManager.SourcePool();
        Set(pool, "sources", new List<AudioSource> { game.AddComponent<AudioSource>(), game.AddComponent<AudioSource>() });
        Add<AudioManager>(game, ("shortEffects", pool));
        game.AddComponent<FlagManager>();
        timer = Make("timer");
        Add<Timer>(timer, new[] { "pos0", "pos1", "pos2", "pos3", "posMid", "restart" }
            .Select(digit => (digit, (object)Make(digit).AddComponent<TextMesh>())).ToArray());
        // Made after the timer it is given; checkpoints 1 means the finish counts only after one
        // checkpoint trigger.
        Add<CarGame>(game, ("timer", timer.GetComponent<Timer>()), ("checkpoints", 1));
        car = Make("car", new Vector3(0, 0.5f, 0));
        car.AddComponent<Rigidbody>();
        Add<OnCollisionSound>(car, ("clips", Clips("impact")));
        lines = new[] { Line("Start", 10), Line("Checkpoint", 50), Line("Finish", 130) };
        hook = Make("pole");
        hook.AddComponent<Renderer>();
        anchor = Make("anchor");
        anchor.AddComponent<Renderer>();
        cursor = Make("cursor");
        particles = Make("pole particles");
        line = Make("pole line");
        line.AddComponent<LineRenderer>().numPositions = 8;
        Add<Hook>(hook, ("sfxDown", Clips("pole down")), ("sfxThrow", Clips("pole throw")), ("targetCast", true),
            ("checkObstacle", true), ("grapplingAnchor", anchor.transform), ("mouseCursor", cursor.transform),
            ("grapplingParticles", particles.AddComponent<ParticleSystem>()), ("lineRenderer", line.GetComponent<LineRenderer>()));
        camera = Make("camera");
        Add<SmoothFollow>(camera, ("targetCar", car.GetComponent<Rigidbody>()), ("targetHook", hook.transform));
        windmill = Make("windmill", new Vector3(30, 10, 60));
        windmill.AddComponent<Rigidbody>();
        Add<Windmill>(windmill, ("rotationSpeed", 2f));
        skid = Make("skid");
        skid.AddComponent<ParticleSystem>();
        Add<SkidEmitter>(skid, ("target", car.transform), ("raycastMask", new LayerMask { value = 1 }));
        // Awake goes to every object before Start goes to any, so Instance fields set in Awake
        // exist when Start runs.
        Send("Awake");
        Send("Start");
    }

    public static void Set(object target, string field, object value)
    {
        // Finds public or private instance fields by name; a missing name makes GetField return
        // null and SetValue throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(target, value);
    }

    // Frames of the given unscaled length: the car moves and crossing a line sends its trigger.
    public void Run(float seconds, int frames = 1, string stage = null)
    {
        var body = car.GetComponent<Rigidbody>();
        for (var frame = 0; frame < frames; frame++)
        {
            Time.unscaledDeltaTime = seconds;
            // Example: seconds 0.1 and timeScale 0.2 give deltaTime and fixedDeltaTime 0.02, and
            // Time.time advances by that scaled step.
            Time.fixedDeltaTime = Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            var before = body.position.z;
            body.position += body.velocity * Time.deltaTime;
            // A line fires when the car goes from before it to on or past it, so each line crossed
            // in one frame fires, but a line at the car's starting z does not.
            foreach (var line in lines.Where(l => before < l.transform.position.z && body.position.z >= l.transform.position.z))
            {
                line.SendMessage("OnTriggerEnter");
            }

            // Triggers come first, so components see a start or finish in the same frame's
            // FixedUpdate and Update.
            Send("FixedUpdate");
            Send("Update");
            Send("LateUpdate");
        }

        if (stage != null)
        {
            Console.WriteLine($"{stage}: car {body.position}, timer {Digits()} tint {timer.GetComponent<Timer>().pos0.color.g:0.0}, "
                + $"camera {camera.transform.position}, pole tip {anchor.transform.position}, "
                + $"skid {skid.GetComponent<ParticleSystem>().isEmitting}, windmill {windmill.GetComponent<Rigidbody>().angularVelocity.z:0.00}");
        }
    }

    public string Digits()
    {
        var digits = timer.GetComponent<Timer>();
        return digits.pos0.text + digits.pos1.text + digits.pos2.text + digits.pos3.text;
    }

    private void Send(string message)
    {
        objects.ForEach(gameObject => gameObject.SendMessage(message));
    }

    private GameObject Make(string name, Vector3 position = default)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = position;
        objects.Add(gameObject);
        return gameObject;
    }

    private static void Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
    {
        var component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Set(component, field, value);
        }
    }

    private void Box(string name, Vector3 position, Vector3 size)
    {
        Make(name, position).AddComponent<BoxCollider>().size = size;
    }

    private static List<AudioClip> Clips(string name)
    {
        return new List<AudioClip> { new AudioClip { name = name } };
    }

    private GameObject Line(string role, float z)
    {
        var line = Make(role, new Vector3(0, 0, z));
        // (role, true) sets the StartLine field named after the role to true; the clip gets the
        // role as its name, so its sound line prints that name.
        Add<StartLine>(line, ("particles", new List<ParticleSystem> { line.AddComponent<ParticleSystem>() }),
            ("carGame", game.GetComponent<CarGame>()), (role, true), ("sfxClip", Clips(role)[0]));
        return line;
    }
}
