// Does the engine's part, as scenes and the player would: builds the game's three scenes in code from
// the scripts of src/, loads the menu and feeds typed keys to the stand-in's frame loop.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.LWRP;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Acts as the console host: Main feeds each whitespace-separated word to Press, which turns it
/// into a key press or a Play click and runs frames of the stub engine. Screen then builds the
/// one-line view from the live scene objects.
/// </summary>
public static class Program
{
    /// <summary>
    /// The level, top line first: # wall, @ player, D door, L locked door, H locked closet, E enemy,
    /// k p c the Knife, Picture and Comb, K P C their markings.
    /// </summary>
    static readonly string[] Map =
    {
        "###########",
        "#K.P.C#.p.#",
        "#.....L...#",
        "#.@.D.#####",
        "#.....H.c.#",
        "#k....#.E.#",
        "###########",
    };

    /// <summary>
    /// Wall boxes go on layer 8, and the locked door and closet on layer 9. The player's masks
    /// below are 1 &lt;&lt; layer, 256 and 512, which Physics2D.Raycast tests against each object's
    /// layer bit.
    /// </summary>
    const int WallLayer = 8, DoorLayer = 9;

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        // The loop ends at end of input, when ReadLine gives null, or once a key sets
        // Application.hasQuit; the inner check also drops the words left on that line.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
            foreach (var key in line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                if (!Application.hasQuit) Console.WriteLine(Press(key));
    }

    /// <summary>Fills the build settings and loads the menu.</summary>
    public static void Start()
    {
        // Start can run many times in one process, as the tests do, so a quit from an earlier run
        // is cleared and the build list is rebuilt rather than appended to.
        Application.hasQuit = false;
        Engine.scenes.Clear();
        Engine.scenes.Add(() => new GameObject("Menu").AddComponent<ManiMenu>());
        Engine.scenes.Add(Level);
        Engine.scenes.Add(() => new GameObject("Ending").AddComponent<Quit>());
        SceneManager.LoadScene(0);
        // LoadScene only records the pending index, so this Frame is what builds the menu and runs
        // its Awake, Start and Update. Without it, Screen would still see the old scene, which on
        // a first run is index -1, outside Screen's name array.
        Engine.Frame();
    }

    /// <summary>Holds a key for one frame, or clicks Play, then lets a step end; returns the screen.</summary>
    public static string Press(string key)
    {
        // "play" is not a KeyCode, so it calls the menu's LoadGame directly; the null-conditional
        // makes it do nothing outside the menu.
        if (key == "play")
            Object.FindObjectOfType<ManiMenu>()?.LoadGame();
        else if (Enum.TryParse(key, true, out KeyCode code))
        {
            // The key is held for exactly one frame. GetKeyDown is true only in that frame because
            // Frame clears Input.down at its end, and Release makes GetKey false afterwards.
            Input.Press(code);
            Engine.Frame();
            Input.Release(code);
        }
        else
            return "unknown key: " + key;
        // Fifteen more frames make 16 per key, which is 0.32 s at the stub's 0.02 s step, so time
        // passes before the screen is read.
        for (int frame = 0; frame < 15; frame++) Engine.Frame();
        return Screen();
    }

    /// <summary>One line of what the screen shows.</summary>
    public static string Screen()
    {
        string scene = new[] { "menu", "level", "ending" }[SceneManager.GetActiveScene().buildIndex];
        var player = Object.FindObjectOfType<PlayerController>();
        if (player == null) return scene + (scene == "menu" ? ": Play, Escape quits" : ": the end, Escape quits");
        Vector3 at = player.transform.position, camera = Object.FindObjectOfType<FollowCam>().transform.position;
        var animator = player.GetComponent<Animator>();
        // Horizontal facing wins over vertical, and while both floats are still unset (0) the
        // player reads as facing down.
        string facing = animator.GetFloat("moveX") > 0 ? "right" : animator.GetFloat("moveX") < 0 ? "left"
            : animator.GetFloat("moveY") > 0 ? "up" : "down";
        var enemy = Object.FindObjectOfType<Enemy>();
        var ui = Object.FindObjectOfType<UI_manager>();
        return string.Join(" | ", new[]
        {
            scene,
            $"tile {at.x:0},{0.5f - at.y:0} facing {facing}",
            "carrying " + (player.items.Count > 0 ? player.items[0].name : "nothing"),
            "enemy " + (enemy == null ? "absent" : enemy.spiritForm.activeSelf ? "SPIRIT FORM" : "blood prints"),
            ui.msg.gameObject.activeSelf ? "\"" + ui.msg.text + "\"" : null,
            Object.FindObjectOfType<Restart>() != null ? "GAME OVER, Space restarts" : null,
            $"camera {camera.x:0.00},{camera.y:0.00}",
        }.Where(part => part != null));
    }

    static GameObject Put(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        var thing = new GameObject(name) { tag = tag };
        // Parent is set before position because the position setter subtracts the parent's
        // position. In the other order, a child would keep its world coordinates as its offset and
        // sit that far again from the parent.
        thing.transform.parent = parent;
        thing.transform.position = new Vector3(x, y, 0);
        return thing;
    }

    static GameObject Box(string name, float x, float y, bool trigger, string tag = "Untagged", int layer = 0)
    {
        var thing = Put(name, x, y, null, tag);
        thing.layer = layer;
        thing.AddComponent<Collider2D>().isTrigger = trigger;
        return thing;
    }

    /// <summary>
    /// Builds scene 1 when Engine.Frame loads it: the shared managers first, then one object per
    /// map character, then the player's links to objects found anywhere in the scan.
    /// </summary>
    static void Level()
    {
        var audio = Put("AudioManager", 0, 0).AddComponent<AudioManager>();
        audio.sounds = new[] { "Door_open", "Death", "Pickup" }
            .Select(name => new Sound { name = name, clip = new AudioClip { name = name }, volume = 1, pitch = 1 }).ToArray();
        var gameOver = new GameObject("GameOver");
        gameOver.AddComponent<Restart>();
        Engine.objects.Remove(gameOver); // a prefab, kept out of the scene until it is instantiated
        var gameManager = Put("GameManager", 0, 0).AddComponent<GameManager>();
        Put("UI", 0, 0).AddComponent<UI_manager>().msg = Put("Message", 0, 0).AddComponent<Text>();

        PlayerController player = null;
        LockedDoor lockedDoor = null;
        LockedCloset lockedCloset = null;
        for (int row = 0; row < Map.Length; row++)
            for (int column = 0; column < Map[row].Length; column++)
            {
                char tile = Map[row][column];
                // Columns run right and rows run down, so the door at row 3, column 4 sits at (4,
                // -3).
                float x = column, y = -row;
                string item = tile switch { 'k' or 'K' => "Knife", 'p' or 'P' => "Picture", _ => "Comb" };
                // L, H, D and E are tested before the case checks, so only k p c and K P C reach
                // those branches; '.' matches nothing and stays empty floor.
                if (tile == '#')
                    Box("Wall", x, y, false, layer: WallLayer);
                else if (tile == 'L')
                    lockedDoor = Box("LockedDoor", x, y, true, "Locked", DoorLayer).AddComponent<LockedDoor>();
                else if (tile == 'H')
                    lockedCloset = Box("LockedCloset", x, y, true, "Locked", DoorLayer).AddComponent<LockedCloset>();
                else if (tile == 'D')
                {
                    var door = Box("Door", x, y, true);
                    door.AddComponent<Door>().doorAnimator = door.AddComponent<Animator>();
                }
                else if (tile == 'E')
                {
                    var enemyObj = Box("Enemy", x, y, true);
                    var enemy = enemyObj.AddComponent<Enemy>();
                    enemy.bloodPrints = Put("BloodPrints", x, y, enemyObj.transform);
                    enemy.spiritForm = Put("SpiritForm", x, y, enemyObj.transform);
                    enemyObj.AddComponent<LoseScript>().uiPrefab = gameOver;
                    // Starting inactive keeps the enemy's scripts out of every frame and out of
                    // FindObjectOfType until something activates it.
                    enemyObj.SetActive(false);
                    gameManager.enemy = enemyObj;
                }
                else if (char.IsLower(tile))
                    Box(item, x, y, false, "Collectible");
                else if (char.IsUpper(tile))
                {
                    // A marking is a trigger while a loose item is a solid box, so touching them
                    // sends OnTriggerEnter2D and OnCollisionEnter2D respectively.
                    var marking = Box(item, x, y, true, "Penta");
                    marking.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "blank" };
                    marking.AddComponent<SpriteChanger>().changedSprite = new Sprite { name = "blank, changed" };
                }
                else if (tile == '@')
                {
                    // The player stands half a tile above the row it walks on: its wall ray starts 0.51 below.
                    var body = Put("Player", x, y + 0.5f, null, "Player");
                    player = body.AddComponent<PlayerController>();
                    body.AddComponent<Animator>();
                    // The Rigidbody2D makes the player a body in Engine.Contact, which only pairs
                    // colliders whose object has one.
                    body.AddComponent<Rigidbody2D>();
                    body.AddComponent<Collider2D>();
                    player.walkingAS = body.AddComponent<AudioSource>();
                    player.walkingAS.clip = new AudioClip { name = "Walking" };
                    // The lights are children, so they move with the player. The four Flashlight
                    // markers sit half a tile up, left, right and down from its centre.
                    player.flashlight = Put("Flashlight", x, y + 0.5f, body.transform).AddComponent<Light2D>();
                    player.flashlight.pointLightOuterRadius = 4;
                    player.flashlight.pointLightOuterAngle = 90;
                    player.pointLight = Put("PointLight", x, y + 0.5f, body.transform).AddComponent<Light2D>();
                    player.flashlightUp = Put("FlashlightUp", x, y + 1, body.transform).transform;
                    player.flashlightLeft = Put("FlashlightLeft", x - 0.5f, y + 0.5f, body.transform).transform;
                    player.flashlightRight = Put("FlashlightRight", x + 0.5f, y + 0.5f, body.transform).transform;
                    player.flashlightDown = Put("FlashlightDown", x, y, body.transform).transform;
                    player.wallMask = 1 << WallLayer;
                    player.doorMask = 1 << DoorLayer;
                    player.gameManager = gameManager;
                    var camera = Put("Camera", 0, 0).AddComponent<FollowCam>();
                    camera.offset = new Vector3(0, 0, -10);
                    camera.transform.position = body.transform.position + camera.offset;
                }
            }
        // These links wait until the scan ends because the closet (row 4) and the enemy (row 5)
        // come after the player's row 3.
        player.enemyObj = gameManager.enemy;
        player.lockedDoor = lockedDoor;
        player.lockedCloset = lockedCloset;
    }
}
