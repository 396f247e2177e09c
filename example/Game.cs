// The start: does Unity's part for the scripts. It lays the scenes out in code, runs the frames,
// and turns lines of standard input into key presses, button clicks and contacts.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Set only by the Application.quitting handler and cleared by Begin. Once it is true, Main
    /// stops reading input and Do stops running frames.
    /// </summary>
    public static bool quit;

    /// <summary>
    /// Runs once, before Begin first loads a scene, so the quitting handler is added a single time
    /// however many games are begun. LoadScene calls the layout stored under the scene's name.
    /// Level1 and Level2 share one layout, and WinScene lays out nothing.
    /// </summary>
    static Game() {
        Application.quitting += () => quit = true;
        SceneManager.layouts["MainMenu"] = () => new GameObject("MainMenu").AddComponent<MainMenu>();
        SceneManager.layouts["Level1"] = Level;
        SceneManager.layouts["Level2"] = Level;
        SceneManager.layouts["WinScene"] = () => { };
    }

    /// <summary>
    /// Prints the status of a fresh game, then one status line for each input line, until input
    /// ends or the game quits.
    /// </summary>
    static void Main() {
        Console.WriteLine(Begin());
        string line;
        while (!quit && (line = Console.ReadLine()) != null) {
            Console.WriteLine(Do(line));
        }
    }

    // a fresh game at the main menu
    public static string Begin() {
        // Makes float.TryParse in Do and the numbers in Status use a dot as decimal point,
        // whatever the machine's culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        quit = false;
        // Reset comes before the load so that objects kept through loads by an earlier game are
        // destroyed with the rest.
        Engine.Reset();
        SceneManager.LoadScene("MainMenu");
        // One frame lets the menu's Start run before the status is read.
        Engine.Frame();
        return Status();
    }

    // sets the private [SerializeField] fields, as Unity's loader does
    static T Add<T>(GameObject o, params object[] fields) where T : Component, new() {
        T component = o.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    static GameObject Make(string name, float x = 0f, float y = 0f, float width = 0f, float height = 0f) {
        GameObject o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0f);
        // A width of 0 leaves the object without a collider, so Physics2D.OverlapCircle never
        // finds it.
        if (width > 0f) {
            o.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        }
        return o;
    }

    static PlayerController Player(string name, float x, bool isPlayer1) {
        // A 1 by 2 box whose ground check is the player's own transform, so the check point is the
        // player's position.
        GameObject o = Make(name, x, 0f, 1f, 2f);
        o.tag = "Player";
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<Animator>();
        o.AddComponent<AudioSource>();
        // The graphics object is a separate object, not a child. Status reads its localScale.x to
        // report which way the player faces.
        return Add<PlayerController>(o, "isPlayer1", isPlayer1, "graphicsContainer", Make(name + "Graphics").transform,
            "groundCheck", o.transform, "jumpSFX", new AudioClip { name = "jump" }, "deathSFX", new AudioClip { name = "death" });
    }

    // Level1 and Level2
    static void Level() {
        GameObject manager = Make("GameManager");
        manager.AddComponent<AudioSource>();
        GameObject hud = Make("HUD");
        hud.AddComponent<Animator>();
        // The HUD's text component sits on the HUD object itself, where Status looks for it.
        Add<GameManager>(manager, "hud", Add<HUD>(hud, "levelText", hud.AddComponent<TextMeshProUGUI>()));
        PlayerController player1 = Player("Player1", -2f, true);
        PlayerController player2 = Player("Player2", 2f, false);
        // The ground box spans x from -50 to 50 and y from -2 to 0, so a player at y 0 stands on
        // its top edge. Its layer is the index of "Ground" in the stub's layer list.
        Make("Ground", 0f, -1f, 100f, 2f).layer = LayerMask.NameToLayer("Ground");
        GameObject pressed = Make("ButtonPressed");
        // The pressed look starts hidden. Status reports the button down exactly while this object
        // is active.
        pressed.SetActive(false);
        Add<GameButton>(Make("Button", 6f), "buttonUnpressed", Make("ButtonUnpressed"), "buttonPressed", pressed,
            "affectedBuzzsaw", Add<Buzzsaw>(Make("Saw", 10f, 4f), "startAngle", 0f, "endAngle", 90f));
        GameObject blade = Make("Blade", 14f);
        blade.AddComponent<Rotator>();
        blade.AddComponent<Hazzard>();
        CinemachineVirtualCamera camera = Make("Camera").AddComponent<CinemachineVirtualCamera>();
        // The camera starts on Player1, and Status reports whichever transform it follows.
        camera.Follow = camera.LookAt = player1.transform;
        Add<ExitPortal>(Make("ExitPortal", 20f), "player1", player1, "player2", player2, "cmVCam", camera,
            "portalSFX", new AudioClip { name = "portal" });
        Make("LevelController").AddComponent<LevelController>();
    }

    /// <summary>
    /// Searches every live object, inactive ones too, and gives the first one made with that name,
    /// or null. Destroyed objects have left Engine.objects and are never found.
    /// </summary>
    static GameObject Find(string name) => Object.FindObjectsOfType<Transform>(true).FirstOrDefault(t => t.name == name)?.gameObject;

    // one line of input, then the frames it takes to act; answers with the status
    public static string Do(string line) {
        // A line whose first word or guard does not match falls to the default, which returns the
        // usage text without running a frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every accepted line except wait runs two frames: a press is read in the first frame and
        // cleared after it, and the second lets its effects show.
        int frames = 2;
        float x = 0f, y = 0f;
        switch (w.Length > 0 ? w[0] : "") {
            case "play" when Object.FindObjectOfType<MainMenu>() is MainMenu menu:
                menu.PlayGame();
                break;
            case "quit" when Object.FindObjectOfType<MainMenu>() is MainMenu menu:
                menu.QuitGame();
                break;
            case "restart" when Object.FindObjectOfType<HUD>() is HUD hud:
                hud.RestartGame();
                break;
            // The value stays in Input.axes across frames and scene loads until another axis line
            // changes it or Begin resets it.
            case "axis" when w.Length == 3 && float.TryParse(w[2], out x):
                Input.axes[w[1]] = x;
                break;
            case "press" when w.Length == 2:
                Input.Press(w[1]);
                break;
            // Moves the object and zeroes its velocity, if it has a Rigidbody2D, so the stub's
            // frames, which never move bodies, leave it exactly there.
            case "at" when w.Length == 4 && Find(w[1]) is GameObject body && float.TryParse(w[2], out x) && float.TryParse(w[3], out y):
                body.transform.position = new Vector3(x, y, 0f);
                body.GetComponent<Rigidbody2D>()?.velocity = new Vector2(0f, 0f);
                break;
            case "touch" when w.Length == 3 && Find(w[1]) is GameObject target && Find(w[2]) is GameObject player:
                // A player that has left through the portal is inactive and touches nothing.
                if (player.activeSelf) {
                    // OnTriggerEnter2D goes to every behaviour on the target, with the player's
                    // first collider as argument.
                    target.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
                }
                break;
            case "wait" when w.Length == 2 && float.TryParse(w[1], out x):
                // Seconds become frames of 0.02 s each: wait 2.3 gives 115 frames, and a negative
                // time gives none.
                frames = (int)Math.Round(x / Engine.frameTime);
                break;
            default:
                return "lines: play | quit | restart | axis NAME VALUE | press NAME | at NAME X Y | touch NAME PLAYER | wait SECONDS";
        }
        // Quitting during a line ends its frames at once.
        for (int i = 0; i < frames && !quit; i++) {
            Engine.Frame();
        }
        return Status();
    }

    // what a player would see
    public static string Status() {
        // The HUD part appears only while an active HUD exists. The main menu has none.
        HUD hud = Object.FindObjectOfType<HUD>();
        string status = SceneManager.GetActiveScene().name + " | cursor " + (Cursor.visible ? "visible" : "hidden")
            + " | time " + Time.timeScale + (hud ? " | HUD \"" + hud.GetComponent<TextMeshProUGUI>().text + "\"" : "");
        // Players are listed in creation order, inactive ones as gone, with numbers to at most two
        // decimals. Friction is empty when the body has no material.
        foreach (PlayerController p in Object.FindObjectsOfType<PlayerController>(true)) {
            Rigidbody2D body = p.GetComponent<Rigidbody2D>();
            status += $" | {p.name} {(p.gameObject.activeSelf ? "active" : "gone")} at ({p.transform.position.x:0.##}, {p.transform.position.y:0.##})"
                + $" velocity ({body.velocity.x:0.##}, {body.velocity.y:0.##}) facing {(Find(p.name + "Graphics").transform.localScale.x < 0f ? "left" : "right")}"
                + $" friction {body.sharedMaterial?.friction}";
        }
        // The button, saw, blade and camera part appears only in scenes that have a Saw.
        if (Find("Saw") is GameObject saw) {
            status += $" | button {(Find("ButtonPressed").activeSelf ? "down" : "up")} | saw {saw.transform.localRotation.eulerAngles.z:0.##}"
                + $" | blade {Find("Blade").transform.localRotation.eulerAngles.z:0.##} | camera {Object.FindObjectOfType<CinemachineVirtualCamera>().Follow.name}";
        }
        return status;
    }
}
