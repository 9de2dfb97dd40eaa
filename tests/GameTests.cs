/*
 * Exercises the game end to end through the same Program.Start and Program.Press calls the console
 * host uses, then reads results straight from the stub engine's static world. Play resets to the
 * menu, clicks Play, presses the given keys and captures the console. Sounds appear in that
 * console as "sound: name" lines, which Count tallies. Some tests hold keys through Input or move
 * objects by hand and step Engine.Frame themselves, to set up contacts and timings the map alone
 * would not give.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// This is looked up on each use through FindObjectOfType over active objects, so it follows
    /// scene reloads and is null outside the level.
    /// </summary>
    static PlayerController player => Object.FindObjectOfType<PlayerController>();
    static Vector3 playerAt => player.transform.position;

    /// <summary>Starts at the menu, clicks Play and presses the keys; returns the console from then on.</summary>
    static StringWriter Play(string keys)
    {
        var console = new StringWriter();
        Console.SetOut(console);
        Program.Start();
        // Prefixing "play" loads the level before any key; Play("") therefore stops after the
        // level's first 16 frames.
        foreach (var key in ("play " + keys).Split(' ', StringSplitOptions.RemoveEmptyEntries)) Program.Press(key);
        return console;
    }

    /// <summary>
    /// Trimming tolerates \r\n line ends, and only exact whole lines are counted.
    /// </summary>
    static int Count(StringWriter console, string line) => console.ToString().Split('\n').Count(l => l.Trim() == line);

    static void Same(Vector3 expected, Vector3 actual) => Assert.True((Vector2)expected == actual, $"{actual.x},{actual.y}");

    /// <summary>
    /// Engine.objects includes inactive objects, which FindObjectOfType skips. The tag tells a
    /// loose item from its marking of the same name.
    /// </summary>
    static GameObject Named(string name, string tag = "Collectible") => Engine.objects.First(g => g.name == name && g.tag == tag);

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    [Fact]
    public void AudioManagerPlaysTheNamedSoundOnly()
    {
        Engine.objects.Clear();
        var manager = new GameObject("AudioManager").AddComponent<AudioManager>();
        manager.sounds = new[] { "Pickup", "Death" }.Select(n => new Sound { name = n, clip = new AudioClip { name = n } }).ToArray();
        Engine.Frame();
        manager.Play("Death");
        Assert.True(manager.sounds[1].source.isPlaying);
        Assert.False(manager.sounds[0].source.isPlaying);
    }

    [Fact]
    public void MenuPlayLoadsTheLevelAndEscapeQuitsEverywhere()
    {
        Program.Start();
        Program.Press("Escape");
        Assert.True(Application.hasQuit);
        Play("");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(player);
        Program.Press("Escape");
        Assert.True(Application.hasQuit);
        Program.Start();
        // The pending load happens at the start of Press's frame, so Escape is read in the
        // ending's first frame.
        SceneManager.LoadScene(2);
        Program.Press("Escape");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void PlayerStepsOneTileAndTurnsAgainstWallsAndLockedDoors()
    {
        Play("");
        Vector3 start = playerAt;
        // From the '@' tile at (2, -2.5), one press moves a whole tile to column 3.
        Program.Press("RightArrow");
        Same(playerAt, start + new Vector3(1, 0, 0));
        var animator = player.GetComponent<Animator>();
        Assert.Equal(1, animator.GetFloat("moveX"));
        Assert.False(animator.GetBool("isMoving"));

        // Left wins over up when both are held.
        Input.Press(KeyCode.W);
        Input.Press(KeyCode.A);
        Engine.Frame();
        Input.Release(KeyCode.W);
        Input.Release(KeyCode.A);
        // The left step from column 3 ends back on the start tile.
        Frames(15);
        Same(playerAt, start);

        // A wall turns the player without moving it, and so does the shut locked door.
        Program.Press("A");
        Program.Press("S");
        Program.Press("A");
        Same(playerAt, start + new Vector3(-1, -1, 0));
        Assert.Equal(-1, animator.GetFloat("moveX"));
        // w reaches row 2 and d moves the player to columns 3, 4 and 5. The last d meets L at
        // column 6, leaving the player 3 right and 1 up.
        Play("w d d d d");
        Same(playerAt, start + new Vector3(3, 1, 0));
        Assert.Equal(1, player.GetComponent<Animator>().GetFloat("moveX"));
    }

    [Fact]
    public void FlashlightFollowsTheFacing()
    {
        Play("");
        foreach (var (key, x, y, angle) in new[] { ("d", 0.5f, 0f, 270), ("a", -0.5f, 0f, 90), ("w", 0f, 0.5f, 0), ("s", 0f, -0.5f, 180) })
        {
            Program.Press(key);
            Same(player.flashlight.transform.position, playerAt + new Vector3(x, y, 0));
            Same(player.pointLight.transform.position, playerAt + new Vector3(x, y, 0));
            Assert.Equal(angle, player.flashlight.transform.rotation.eulerAngles.z);
        }
    }

    [Fact]
    public void EnemyShowsItsSpiritFormOnlyInsideTheBeam()
    {
        Play("");
        var enemy = player.enemyObj.GetComponent<Enemy>();
        enemy.gameObject.SetActive(true);
        // The player faces down; the beam is 90 degrees wide and 4 long.
        foreach (var (degrees, distance, seen) in new[] { (30.0, 3f, true), (60.0, 3f, false), (0.0, 4.5f, false) })
        {
            // Offsets are turned from straight down: 30 degrees lies inside the beam's 45-degree
            // half-spread, 60 lies outside it, and 4.5 is past its length of 4.
            double radians = degrees * Math.PI / 180;
            enemy.transform.position = playerAt + new Vector3((float)Math.Sin(radians), (float)-Math.Cos(radians), 0) * distance;
            Frames(1);
            Assert.Equal(seen, enemy.spiritForm.activeInHierarchy);
            Assert.Equal(!seen, enemy.bloodPrints.activeInHierarchy);
        }
    }

    /// <summary>
    /// Steps begin at 0, 0.32, 0.64 and 0.96 s. The second and third fall within 0.7 s of the first
    /// sound, so only the first and fourth play it.
    /// </summary>
    [Fact]
    public void WalkingSoundWaitsSevenTenthsOfASecond()
    {
        // Each key takes 16 frames of 0.02 s, so the fourth step starts 0.96 s after the first.
        Assert.Equal(2, Count(Play("d d a a"), "sound: Walking"));
    }

    [Fact]
    public void PickupCarriesOneItemAndWakesTheEnemy()
    {
        // The second s leaves the player at (2, -4.5), 1 across and 0.5 above the knife at (1,
        // -5), within the stub's 1.01 touch range.
        var console = Play("s s");
        Assert.Equal("Knife", player.items.Single().name);
        Assert.False(Named("Knife").activeSelf);
        Assert.Equal(1, Count(console, "sound: Pickup"));
        Assert.True(player.enemyObj.activeSelf);

        Named("Picture").transform.position = playerAt + new Vector3(1, -0.5f, 0);
        Frames(1);
        Assert.True(Named("Picture").activeSelf);
        Assert.Equal("Knife", player.items.Single().name);
    }

    [Fact]
    public void ReturnedItemsOpenTheWayAndTheCombEndsTheGame()
    {
        // Three rows up from the knife, the player at (2, -1.5) touches both K and P. Only the
        // knife is carried, so only K changes.
        var console = Play("s s w w w");
        Assert.Equal("blank, changed", Named("Knife", "Penta").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("blank", Named("Picture", "Penta").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(player.items);
        Assert.False(player.lockedDoor.gameObject.activeSelf);

        // With L inactive the raycast ignores it: five d presses reach column 7 beside the picture
        // at column 8, and three a presses end at column 4 beside P.
        Program.Press("d");
        foreach (var key in "d d d d a a a".Split(' ')) Program.Press(key);
        Assert.False(player.lockedCloset.gameObject.activeSelf);

        // This path goes through D to row 4, past the opened closet to column 7 beside the comb,
        // then back and up to (5, -1.5) under C.
        foreach (var key in "s s d d d a a w w".Split(' ')) Program.Press(key);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Count(console, "sound: Death"));
    }

    [Fact]
    public void LockedDoorAndClosetSayTheyAreLockedForTwoSeconds()
    {
        Play("w d d d");
        var message = Object.FindObjectOfType<UI_manager>().msg;
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal("Door is locked", message.text);
        Frames(100);
        Assert.False(message.gameObject.activeSelf);

        Play("s d d d");
        message = Object.FindObjectOfType<UI_manager>().msg;
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal("Closet is locked", message.text);
    }

    [Fact]
    public void DoorOpensWhenApproachedAndShutsWhenLeft()
    {
        // After d, the player at (3, -2.5) is 1 across and 0.5 from the door at (4, -3); after a
        // the gap is 2, so the contact exits.
        var console = Play("d");
        var door = Object.FindObjectOfType<Door>().doorAnimator;
        Assert.True(door.GetBool("Approaching"));
        Assert.Equal(1, Count(console, "sound: Door_open"));
        Program.Press("a");
        Assert.True(door.GetBool("Leaving"));
        Assert.False(door.GetBool("Approaching"));
    }

    [Fact]
    public void TouchingTheEnemyLosesOnceAndSpaceRestarts()
    {
        var console = Play("s s");
        var enemy = player.enemyObj;
        enemy.transform.position = playerAt + new Vector3(1, -0.5f, 0);
        Frames(1);
        // Moving the enemy away ends the contact, so the later placement is a fresh touch. Single
        // and the Death count show that the second touch does not lose again.
        enemy.transform.position = playerAt + new Vector3(9, 0, 0);
        Frames(1);
        enemy.transform.position = playerAt + new Vector3(-1, -0.5f, 0);
        Vector3 at = playerAt;
        Program.Press("w");
        Assert.Single(Engine.objects, g => g.GetComponent<Restart>() != null);
        Assert.Equal(1, Count(console, "sound: Death"));
        Same(playerAt, at);

        Program.Press("Space");
        Assert.Null(Object.FindObjectOfType<Restart>());
        Assert.Empty(player.items);
        Assert.True(Named("Knife").activeSelf);
        Assert.False(player.enemyObj.activeSelf);
        Same(playerAt, new Vector3(2, -2.5f, 0));
    }

    [Fact]
    public void CameraMovesSmoothlyTowardThePlayer()
    {
        Play("");
        var camera = Object.FindObjectOfType<FollowCam>().transform;
        camera.position = new Vector3(0, 0, 0);
        Frames(1);
        // The expected position is an eighth of the way from the origin to the player's position
        // 10 units back, (2, -2.5), which gives (0.25, -0.3125).
        Same(camera.position, Vector3.Lerp(new Vector3(0, 0, 0), playerAt + new Vector3(0, 0, -10), 0.125f));
    }
}
