// Unity's part: the SampleScene and its prefabs, built from the game's own classes (Unity keeps them as assets).
// Missing art is an empty SpriteRenderer.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

public static class SampleScene
{
    /// <summary>
    /// Layer numbers that objects are made on; each mask below is 1 &lt;&lt; layer, so groundLayer
    /// 8 gives mask 256 and carLayer 10 gives 1024, and a mask only matches objects made with the
    /// same constant.
    /// </summary>
    public const int groundLayer = 8, stoneLayer = 9, carLayer = 10, homeLayer = 11;
    /// <summary>
    /// These statics hold the objects of the latest Build; each scene load runs Build again and
    /// overwrites them, so Program and Screen always read the current scene.
    /// </summary>
    public static GameManager game;
    public static PlayerMoveMent rider;
    public static SnowSlider snow;
    public static GroundManager groundManager;
    public static StartGame startGame;
    public static Camera camera;
    public static AudioManagers audio;
    public static FollowSege rope;
    public static TestSpriteShape testSpriteShape;
    public static Button startButton, restartButton, quitButton;

    public static void Register()
    {
        // Only stores Build under the scene name; Engine.LoadScene looks it up and calls it, so
        // Register must run before the first LoadScene.
        SceneManager.scenes["SampleScene"] = Build;
    }

    /// <summary>
    /// With a null parent the object is a root; passing false to SetParent keeps its local values
    /// as given rather than keeping a world position.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, int layer = 0)
    {
        GameObject go = new GameObject(name);
        go.layer = layer;
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The ground check reaches 0.2 past the body, so a radius of 0.5 gives a check radius of 0.7
    /// and a ground trail at (0, -0.5), the bottom of the circle; each state also gets its own
    /// TrailRenderer on its sprite.
    /// </summary>
    static StateSeting State(CharacterState state, GameObject sprite, float radius, float minSpeed, float maxSpeed, float force, float jumpValue)
    {
        return new StateSeting
        {
            state = state, sprite = sprite, rigidRadius = radius, groundCheckRadius = radius + 0.2f, groundTrail = new Vector2(0, -radius),
            minSpeed = minSpeed, maxSpeed = maxSpeed, force = force, jumpValue = jumpValue, trailJump = sprite.AddComponent<TrailRenderer>()
        };
    }

    // A creature to ride (RuningThing) on the car layer.
    static GameObject Creature(string name, Car car, float speed)
    {
        // Made on the car layer so the rider's car mask (1 << 10) finds it; its ground check uses
        // the ground mask only.
        GameObject go = Make(name, null, carLayer);
        RuningThing thing = go.AddComponent<RuningThing>();
        thing.car = car;
        thing.speed = speed;
        thing.myrigid = go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        thing.texture = Make("Texture", go.transform).transform;
        thing.texture.gameObject.AddComponent<SpriteRenderer>();
        thing.groundCheck = 0.7f;
        thing.layerGround = 1 << groundLayer;
        // Engine.Prefab takes the creature out of the scene, so this template never runs or shows
        // in Screen; only copies made from it do.
        return Engine.Prefab(go);
    }

    // What a fall leaves behind: it tumbles away and is not ridden again.
    static GameObject Fallen(string name)
    {
        // Has a body, a collider and a sprite but no game script, so once copied into the scene it
        // is moved only by physics.
        GameObject go = Make(name);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 0.4f;
        go.AddComponent<SpriteRenderer>();
        return Engine.Prefab(go);
    }

    public static void Build()
    {
        // Friction 0 and 1 are the two materials handed to the rider; the ground pieces get the
        // snow material with 0.6.
        PhysicsMaterial2D smooth = new PhysicsMaterial2D { name = "Smooth", friction = 0 };
        PhysicsMaterial2D rough = new PhysicsMaterial2D { name = "Rough", friction = 1 };
        PhysicsMaterial2D snowGround = new PhysicsMaterial2D { name = "Snow", friction = 0.6f };

        // The player, brought in by StartGame.
        GameObject player = Make("Player");
        // The player starts at x 20, 40 units ahead of the snow at x -20.
        player.transform.position = new Vector3(20, 5, 0);
        // Inactive, so Engine.LoadScene does not activate it and no behaviour on it gets Start or
        // Update until something activates it.
        player.SetActive(false);
        rider = player.AddComponent<PlayerMoveMent>();
        player.AddComponent<Rigidbody2D>().sharedMaterial = smooth;
        player.AddComponent<CircleCollider2D>().radius = 0.5f;
        rider.pivot = Make("Pivot", player.transform).transform;
        rider.animator = rider.pivot.gameObject.AddComponent<Animator>();
        rider.trailAnimator = Make("Trail", rider.pivot).AddComponent<Animator>();
        GameObject blue = Make("TrailBlue", rider.pivot);
        rider.trailAnimatorBlue = blue.AddComponent<Animator>();
        rider.trailAccelerate = blue.AddComponent<TrailRenderer>();
        rider.trailGround = Make("GroundTrail", player.transform).AddComponent<TrailRenderer>();
        rider.flyMachine = Make("FlyMachine", rider.pivot);
        rider.flyMachine.SetActive(false);
        // Sprite order must match the stateSetings order below: index 0 is Run, 2 is Chicken, 3 is
        // Sage.
        GameObject[] sprites = new[] { "Run", "Stool", "Chicken", "Sage", "Mushroom" }.Select(n => Make(n, rider.pivot)).ToArray();
        foreach (GameObject sprite in sprites)
        {
            sprite.AddComponent<SpriteRenderer>();
            // Only the Run sprite starts visible; the others stay hidden until the state changes.
            sprite.SetActive(sprite == sprites[0]);
        }
        // Arguments after the sprite are radius, minimum speed, maximum speed, force and jump
        // value; e.g. Run has radius 0.5, speed 6 to 14, force 10, jump 10.
        rider.stateSetings = new[]
        {
            State(CharacterState.Run, sprites[0], 0.5f, 6, 14, 10, 10),
            State(CharacterState.RiderStool, sprites[1], 0.6f, 7, 15, 12, 8),
            State(CharacterState.RiderChicken, sprites[2], 0.7f, 7, 15, 12, 9),
            State(CharacterState.RiderSage, sprites[3], 0.7f, 6, 14, 11, 10),
            State(CharacterState.RiderMushRoom, sprites[4], 0.6f, 7, 15, 12, 9),
        };
        // Indexes 2 and 3 here are Chicken and Sage, so reordering the array above moves these
        // passengers onto the wrong states.
        rider.stateSetings[2].passengerCount = 2;
        rider.stateSetings[2].passgers1 = Make("ChickenMushroom", sprites[2].transform);
        rider.stateSetings[2].passgers2 = Make("ChickenSage", sprites[2].transform);
        rider.stateSetings[3].passengerCount = 1;
        rider.stateSetings[3].passgers1 = Make("SageMushroom", sprites[3].transform);
        // Each passenger gets a sprite and starts hidden.
        foreach (GameObject passenger in new[] { rider.stateSetings[2].passgers1, rider.stateSetings[2].passgers2, rider.stateSetings[3].passgers1 })
        {
            passenger.AddComponent<SpriteRenderer>();
            passenger.SetActive(false);
        }
        rider.smooth = smooth;
        rider.rough = rough;
        rider.layerGround = 1 << groundLayer;
        rider.layerStone = 1 << stoneLayer;
        rider.layerCar = 1 << carLayer;
        rider.layerHome = 1 << homeLayer;
        rider.groundCheckSphereRadiue = 0.7f;
        rider.groundStayForce = 5;
        rider.accelerateForce = 30;
        rider.upSpeedLimit = 2;
        rider.recoverSpeed = 5;
        // Three fallen prefabs, in the order mushroom, sage, void terminal.
        rider.cars = new[] { Fallen("FallenMushroom"), Fallen("FallenSage"), Fallen("FallenVoidTerminal") };

        // The sage's rope hangs from the rider while it carries the sage.
        GameObject ropeObject = Make("SageRope", sprites[3].transform);
        rope = ropeObject.AddComponent<FollowSege>();
        rope.distanceJoint = ropeObject.AddComponent<DistanceJoint2D>();
        // The joint is anchored half a unit above the rope object's origin.
        rope.distanceJoint.anchor = new Vector2(0, 0.5f);
        rope.lineRenderer = ropeObject.AddComponent<LineRenderer>();
        rope.player = player.transform;

        // The ground and what stands on it.
        GameObject piece = Make("GroundPiece");
        GroundPiece groundPiece = piece.AddComponent<GroundPiece>();
        // Only the Ground child is on the ground layer, so it is what the ground masks match; the
        // skin, grass and tree shapes sit on layer 0.
        groundPiece.ground = Make("Ground", piece.transform, groundLayer).AddComponent<SpriteShapeController>();
        groundPiece.groundSkin = Make("GroundSkin", piece.transform).AddComponent<SpriteShapeController>();
        groundPiece.groundGrass = Make("GroundGrass", piece.transform).AddComponent<SpriteShapeController>();
        groundPiece.groundTree = Make("GroundTree", piece.transform).AddComponent<SpriteShapeController>();
        groundPiece.material2D = snowGround;
        GameObject stoneObject = Make("Stone", null, stoneLayer);
        Stone stone = stoneObject.AddComponent<Stone>();
        stone.circle = stoneObject.AddComponent<CircleCollider2D>();
        stone.circle.radius = 0.4f;
        stone.ps = stoneObject.AddComponent<ParticleSystem>();
        stone.sr = stoneObject.AddComponent<SpriteRenderer>();
        GameObject toilet = Make("Toilet", null, homeLayer);
        toilet.AddComponent<Toilet>();
        toilet.AddComponent<CircleCollider2D>().radius = 0.8f;
        toilet.AddComponent<SpriteRenderer>();

        groundManager = Make("GroundManager").AddComponent<GroundManager>();
        // The ground piece, stone and toilet are turned into prefabs, so only their copies enter
        // the scene.
        groundManager.perfab = Engine.Prefab(piece);
        groundManager.stone = Engine.Prefab(stoneObject);
        groundManager.toilet = Engine.Prefab(toilet);
        groundManager.generateStone = true;
        groundManager.stoneCount = 2;
        groundManager.player = player.transform;
        // Starts empty; Screen shows "no ground" while it has no pieces.
        groundManager.grounds = new List<GameObject>();
        groundManager.afterStart = new UnityEvent();

        startGame = Make("StartPoint").AddComponent<StartGame>();
        startGame.player = player;
        startGame.waitTime = 1;
        // The three creatures run at speeds 3, 4 and 6.
        startGame.Lannaluo = Creature("Lannaluo", Car.小蘑菇, 3);
        startGame.Sage = Creature("Sage", Car.大贤者, 4);
        startGame.VoidMashine = Creature("VoidMashine", Car.虚空终端, 6);
        // Invoking afterStart calls startGame.SubStart.
        groundManager.afterStart.AddListener(startGame.SubStart);

        // The avalanche.
        GameObject snowObject = Make("Snow");
        snowObject.transform.position = new Vector3(-20, 0, 0);
        snow = snowObject.AddComponent<SnowSlider>();
        snow.player = player.transform;
        snow.groundManager = groundManager;
        snow.aim = snowObject.transform;
        snow.minSpeed = 4;
        snow.maxSpeed = 16;
        snow.maxTime = 60;
        // The aim position equals the snow's starting x, -20.
        snow.aimXPos = -20;
        snow.shapec = Make("SnowShape", snowObject.transform).AddComponent<SpriteShapeController>();
        snow.shapeCount = 20;

        // The camera and the background.
        CameraHolder holder = Make("CameraHolder").AddComponent<CameraHolder>();
        holder.player = player.transform;
        camera = Make("Main Camera", holder.transform).AddComponent<Camera>();
        // The camera sits 10 units back on z from its holder, which follows the player.
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.orthographicSize = 6;
        holder.myCamera = camera;
        holder.bg = Make("Background", holder.transform).transform;
        holder.sky = Make("Sky", holder.bg).AddComponent<SpriteRenderer>();
        holder.yun = Make("Clouds", holder.bg).AddComponent<SpriteRenderer>();
        holder.yunspeed = 0.1f;
        holder.gaoshan = Make("Mountains", holder.bg).AddComponent<SpriteRenderer>();
        holder.gaosSpeed = 0.2f;
        holder.shanpo = Make("Slope", holder.bg).AddComponent<SpriteRenderer>();
        holder.shaSpeed = 0.5f;

        // The sounds.
        GameObject sounds = Make("Audio");
        audio = sounds.AddComponent<AudioManagers>();
        // Eight sources on one object; the assignments below fix which index is which sound, so
        // bgm is 0 and toilet is 7.
        AudioSource[] sources = Enumerable.Range(0, 8).Select(i => sounds.AddComponent<AudioSource>()).ToArray();
        audio.bgm = sources[0];
        audio.grass1 = sources[1];
        audio.snow = sources[2];
        audio.stone = sources[3];
        audio.sage = sources[4];
        audio.mushroom = sources[5];
        audio.chicken = sources[6];
        audio.toilet = sources[7];
        audio.snowPos = snowObject.transform;
        audio.player = player.transform;

        // The UI: the score, the Start button and the game-over panel.
        GameObject canvas = Make("Canvas");
        game = Make("GameManager").AddComponent<GameManager>();
        game.startGame = startGame;
        game.player = player.transform;
        game.text = Make("Score", canvas.transform).AddComponent<Text>();
        // The same Button is both the game's button and the one Program clicks for "start".
        game.button = startButton = Make("StartButton", canvas.transform).AddComponent<Button>();
        game.panel = Make("Panel", canvas.transform);
        // The panel starts inactive, so Restart and Quit are not active in the hierarchy and
        // Program's Click reports that no such button shows until the panel is activated.
        game.panel.SetActive(false);
        restartButton = Make("Restart", game.panel.transform).AddComponent<Button>();
        quitButton = Make("Quit", game.panel.transform).AddComponent<Button>();
        game.show = true;
        // Clicking a button invokes its onClick, which calls the matching GameManager method.
        startButton.onClick.AddListener(game.GameStart);
        restartButton.onClick.AddListener(game.GameRestart);
        quitButton.onClick.AddListener(game.GameQuit);

        GameObject shape = Make("TestSpriteShape");
        testSpriteShape = shape.AddComponent<TestSpriteShape>();
        testSpriteShape.controller = shape.AddComponent<SpriteShapeController>();
        // Four spline points at x 0, 1, 2 and 3 on y 0.
        for (int i = 0; i < 4; i++) testSpriteShape.controller.spline.InsertPointAt(i, new Vector3(i, 0, 0));
    }

    /// <summary>
    /// Screen looks up each creature's car here, so a RuningThing whose car has no entry makes
    /// Screen throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<Car, string> creatureNames = new Dictionary<Car, string> { { Car.小蘑菇, "mushroom" }, { Car.大贤者, "sage" }, { Car.虚空终端, "void terminal" } };

    // One line of what the screen shows.
    public static string Screen()
    {
        // Invariant culture keeps the decimal point a dot whatever the machine's locale.
        CultureInfo inv = CultureInfo.InvariantCulture;
        Vector3 p = rider.transform.position;
        // An inactive rider is shown only as "rider not in play"; otherwise position to one
        // decimal, the state and any of grounded or in the air, flying and accelerating.
        string riderText = !rider.gameObject.activeSelf ? "rider not in play"
            : string.Format(inv, "rider x {0:F1} y {1:F1} {2}{3}{4}{5}", p.x, p.y, rider.currentState,
                rider.isGrounded ? " grounded" : " in the air", rider.flying ? " flying" : "", rider.accelerate ? " accelerating" : "");
        List<GameObject> grounds = groundManager.grounds;
        // The far end is the last piece's x plus the x of its last map point: a last piece at x 40
        // whose last map point has x 30 gives an end of 70.
        string groundText = grounds.Count == 0 ? "no ground" : string.Format(inv, "ground {0} pieces x {1:F0}..{2:F0}", grounds.Count,
            grounds[0].transform.position.x, grounds[^1].transform.position.x + grounds[^1].GetComponent<GroundPiece>().mapPoints[^1].x);
        // Scans only Engine.objects, so the creature prefabs, which Engine.Prefab took out of that
        // list, are never listed; only copies in the scene are.
        IEnumerable<string> creatures = Engine.objects.Select(go => go.GetComponent<RuningThing>()).Where(r => r != null)
            .Select(r => string.Format(inv, "{0} ({1:F0}, {2:F0})", creatureNames[r.car], r.transform.position.x, r.transform.position.y));
        // The score reads "none" when the score text is inactive or empty.
        return string.Format(inv, "t {0:F2} | score {1} | {2} | snow x {3:F1} sound {4:F2} | camera {5:F1} | {6} | creatures: {7} | {8}",
            Time.time, game.text.gameObject.activeSelf && game.text.text != "" ? game.text.text : "none", riderText, snow.transform.position.x, audio.snow.volume,
            camera.orthographicSize, groundText, creatures.Any() ? string.Join(", ", creatures) : "none", game.panel.activeSelf ? "GAME OVER panel" : "no panel");
    }
}
