/*
 * Main resets the engine, registers Build as the scene builder and loads scene 0, then feeds each
 * input line to Exec until input ends or quit sets Engine.quit. Build fills scene 0 with the init,
 * audio and ad objects, scene 1 with the menu's record labels and settings, and every other index
 * with the match, whose Canvas carries both managers and three stones per side. Shared state lives
 * in Engine's statics: the clock, the key set, the quit flag and the pending scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. It builds each scene's objects in code, wired as the editor's
/// scenes would be, runs frames, and turns typed commands into a player's clicks, drags and keys.
/// </summary>
public static class Runner
{
    public static void Main() {
        Boot();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Exec(line);
        }
    }

    /// <summary>
    /// Reset also destroys kept objects, so calling Boot again starts from nothing; buildScene must
    /// be set before Load, which calls it.
    /// </summary>
    public static void Boot() {
        Engine.Reset();
        Engine.buildScene = Build;
        Engine.Load(0);
    }

    /// <summary>Reads the whole command first, so only a badly typed one is reported as such, then plays it.</summary>
    public static void Exec(string line) {
        // Repeated spaces make no empty arguments, and a blank line gives no first word, so it
        // lands on the null case and does nothing.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        // Canvas exists only in the match scene, so elsewhere gm is null and place and shoot fall
        // through to the default message.
        GameManager gm = GameObject.Find("Canvas")?.GetComponent<GameManager>();
        Action play;
        try {
            switch (a.FirstOrDefault()) {
                case null: play = () => { }; break;
                case "wait":
                    // The small margin keeps summed frame times from adding a frame: wait 1 at
                    // 0.02 s a frame runs 50 frames, not 51, even if the sum lands just under 1.
                    double end = Engine.now + F(1) - 1e-6;
                    play = () => { while (Engine.now < end && !Engine.quit) Engine.Step(); };
                    break;
                case "click": play = Click(a[1], a.Skip(2).ToArray()); break;
                case "key":
                    // An unknown key name throws ArgumentException, caught below. The key is added
                    // once and Step clears the set after each frame, so the later frames only pass
                    // time.
                    KeyCode key = Enum.Parse<KeyCode>(a[1]);
                    int frames = a.Length > 2 ? int.Parse(a[2]) : 1;
                    play = () => {
                        Engine.keysDown.Add(key);
                        for (int i = 0; i < frames && !Engine.quit; i++) Engine.Step();
                    };
                    break;
                case "place" when gm != null:
                    // The word my picks the second placement panel and any other word the first;
                    // whether the panel is open is judged when the line is read.
                    GameObject panel = a[1] == "my" ? gm.uimanager.panelStonePlayer2Pos : gm.uimanager.panelStonePlayer1Pos;
                    PointerEventData tap = At(new Vector3(F(2), 0, F(3)));
                    if (panel.activeInHierarchy) play = () => panel.GetComponent<GoStoneSetPos>().OnPointerClick(tap);
                    else play = () => Console.WriteLine("no placement panel open for " + a[1]);
                    break;
                case "shoot" when gm != null:
                    // An index outside the three handles or a bad number throws and is reported as
                    // a bad command; steps defaults to 25 frames of drag.
                    BtnStone handle = (a[1] == "my" ? gm.btnStones1 : gm.btnStones2)[int.Parse(a[2])];
                    Vector3 to = new Vector3(F(3), 0, F(4));
                    int steps = a.Length > 5 ? int.Parse(a[5]) : 25;
                    if (handle.gameObject.activeInHierarchy) play = () => Drag(handle, to, steps);
                    else play = () => Console.WriteLine("that stone cannot be shot now");
                    break;
                case "show": play = Show; break;
                case "quit": play = Application.Quit; break;
                default: play = () => Console.WriteLine("not now or unknown: " + line); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidCastException || e is OverflowException) {
            play = () => Console.WriteLine("bad command: " + line);
        }
        play();
        // Step loads a requested scene itself, but a click runs no frame, so a scene asked for
        // during it is loaded here before the next command.
        Engine.LoadPending();
    }

    /// <summary>A press of that public method on the active object that has it, with the argument in its type.</summary>
    private static Action Click(string method, string[] args) {
        // Objects are searched in creation order, and the first public method with that name and
        // argument count wins, as in click BtnExit 0, which calls BtnExit with the int 0. The
        // count also tells apart overloads such as PanelMatchResult with one or two arguments.
        // Arguments are converted here, inside Exec's try.
        foreach (MonoBehaviour m in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) {
            MethodInfo f = m.GetType().GetMethods().FirstOrDefault(f => f.Name == method && f.GetParameters().Length == args.Length);
            if (f != null) {
                object[] values = f.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                // DoNotWrapExceptions lets an exception from the button come out as itself rather
                // than wrapped in a TargetInvocationException.
                return () => f.Invoke(m, BindingFlags.DoNotWrapExceptions, null, values, null);
            }
        }
        return () => Console.WriteLine("no button for " + method);
    }

    /// <summary>
    /// BtnStone reads only pointerCurrentRaycast.worldPosition from these events.
    /// </summary>
    private static PointerEventData At(Vector3 point) => new PointerEventData { pointerCurrentRaycast = new RaycastResult { worldPosition = point } };

    /// <summary>Presses on the stone, drags to the point over that many frames, and lets go.</summary>
    private static void Drag(BtnStone handle, Vector3 to, int steps) {
        // The press is at the stone's centre, and each frame moves the pointer a fraction i /
        // steps toward the point, so the last drag lands exactly there. BtnStone aims away from
        // the pointer, so dragging to the stone's left aims it right. If the press is refused, the
        // frames still run.
        Vector3 from = handle.stone.thisT.position;
        handle.OnPointerDown(At(from));
        for (int i = 1; i <= steps; i++) {
            Engine.Step();
            handle.OnDrag(At(from + (to - from) * ((float)i / steps)));
        }
        handle.OnPointerUp(At(to));
    }

    private static void Show() {
        Console.WriteLine($"scene {Engine.scene}, time {Time.time:F2}");
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) {
            // Green text marks whose turn it is, as UIManager's turn colours set it.
            Console.WriteLine($"  text {t.gameObject.name}: {t.text}{(t.color.Equals(Color.green) ? "  <- turn" : "")}");
        }
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name.StartsWith("panel"))) {
            Console.WriteLine("  open panel " + t.gameObject.name);
        }
        foreach (ProcessingResult p in UnityEngine.Object.FindObjectsOfType<ProcessingResult>()) {
            Color c = p.imageLight.color;
            Console.WriteLine($"  light {p.gameObject.name}: {(c.Equals(Color.green) ? "yes" : c.Equals(Color.red) ? "no" : "-")}");
        }
        foreach (LineRenderer l in UnityEngine.Object.FindObjectsOfType<LineRenderer>()) {
            Console.WriteLine($"  line {l.gameObject.name}: {l.GetPosition(0)} to {l.GetPosition(1)}");
        }
        foreach (Stone s in UnityEngine.Object.FindObjectsOfType<Stone>()) {
            Console.WriteLine($"  stone {s.gameObject.name} ({s.gameObject.tag}, {s.thisM.material.name}) at {s.thisT.position}");
        }
    }

    /// <summary>
    /// During Build, Engine.building makes SetActive and AddComponent send no messages; Load wakes
    /// and starts the active objects afterwards.
    /// </summary>
    private static GameObject Obj(string name, GameObject parent = null, bool active = true) {
        GameObject g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }

    private static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => Obj(name, parent, active).AddComponent<T>();

    private static Text Label(string name, GameObject parent, string text = "") {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    private static void Build(int scene) {
        if (scene == 0) {
            Add<InitManager>("InitManager");
            AudioManager audio = Add<AudioManager>("AudioManager");
            audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
            // Blank clips, named after their fields, stand in for the sounds.
            foreach (FieldInfo f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip))) {
                f.SetValue(audio, new AudioClip { name = f.Name });
            }
            Add<AdMob>("AdMob");
        }
        else if (scene == 1) {
            MainManager main = Add<MainManager>("MainManager");
            main.winRate = Label("winRate", main.gameObject);
            main.panelRate = Obj("panelRate", null, false);
            string[] rows = { "bestOfFive", "white", "black" }, columns = { "total", "won", "lost", "draw", "rate" };
            // Fifteen labels, with the row given by i / 5 and the column by i % 5: i = 7 gives
            // "white won".
            main.records = Enumerable.Range(0, 15).Select(i => Label($"{rows[i / 5]} {columns[i % 5]}", main.panelRate)).ToArray();
            Add<Setting>("Setting").panelSetting = Obj("panelSetting", null, false);
        }
        else {
            BuildMatch();
        }
    }

    private static void BuildMatch() {
        // UIManager finds GameManager with GetComponent, and Exec finds the canvas by the name
        // Canvas, so both managers must sit on this one object.
        GameObject canvas = Obj("Canvas");
        GameManager gm = canvas.AddComponent<GameManager>();
        // UIManager's Awake hands skillLights to the Singleton; it runs only after Build returns,
        // so the lights filled in below are there in time.
        UIManager ui = gm.uimanager = canvas.AddComponent<UIManager>();
        ui.player1 = Label("player1", canvas, "You");
        ui.player2 = Label("player2", canvas, "Alphago");
        ui.scorePlayer = Label("scorePlayer", canvas, "0");
        ui.scoreCom = Label("scoreCom", canvas, "0");
        ui.stonePlayer = Add<Image>("stonePlayer", canvas);
        ui.stoneCom = Add<Image>("stoneCom", canvas);
        ui.panelStonePlayer1Pos = Obj("panelStonePlayer1Pos", canvas, false);
        ui.panelStonePlayer2Pos = Obj("panelStonePlayer2Pos", canvas, false);
        foreach (GameObject panel in new[] { ui.panelStonePlayer1Pos, ui.panelStonePlayer2Pos }) {
            GoStoneSetPos setPos = panel.AddComponent<GoStoneSetPos>();
            setPos.gameManager = gm;
            setPos.isPlayer1 = panel == ui.panelStonePlayer1Pos;
        }
        ui.panelMatch = Obj("panelMatch", canvas, false);
        ui.textMatch = Label("textMatch", ui.panelMatch);
        ui.panelMatchResult = Obj("panelMatchResult", canvas, false);
        ui.textMatchResult = Label("textMatchResult", ui.panelMatchResult);
        ui.panelMatchDraw = Obj("panelMatchDraw", canvas, false);
        Label("textMatchDraw", ui.panelMatchDraw, "Draw");
        ui.panelResult = Obj("panelResult", canvas, false);
        ui.textResult = Label("textResult", ui.panelResult);
        ui.panelExit = Obj("panelExit", canvas, false);
        Label("textExit", ui.panelExit, "Leave the match?");
        ui.imgSoundOn = Obj("imgSoundOn", canvas);
        ui.imgSoundOff = Obj("imgSoundOff", canvas);
        // One light per SkillName, named after it, so show lists the lights by skill.
        ui.skillLights = Enum.GetNames(typeof(Singleton.SkillName)).Select(n => {
            ProcessingResult light = Add<ProcessingResult>(n, canvas);
            light.imageLight = light.gameObject.AddComponent<Image>();
            return light;
        }).ToArray();

        gm.stage1 = Obj("stage1");
        gm.stageToTraining = Obj("stageToTraining");
        // The handle parents start inactive, so the handles are not found and shoot refuses until
        // they are turned on.
        gm.btnStonesParent1 = Obj("btnStonesParent1", canvas, false);
        gm.btnStonesParent2 = Obj("btnStonesParent2", canvas, false);
        gm.drawAiLine = Obj("drawAiLine", null, false);
        gm.lineAiAttacker = Add<LineRenderer>("lineAiAttacker", gm.drawAiLine);
        gm.lineAiTarget = Add<LineRenderer>("lineAiTarget", gm.drawAiLine);
        gm.lineRendererPlayer1 = Add<LineRenderer>("lineRendererPlayer1", null, false);
        gm.lineRendererPlayer2 = Add<LineRenderer>("lineRendererPlayer2", null, false);
        gm.parentOfDeathMyStones = Obj("deathMyStones").transform;
        gm.parentOfDeathComStones = Obj("deathComStones").transform;
        gm.myCamera = Obj("Camera").transform;
        gm.myCamera.position = new Vector3(0, 25, 0);
        gm.arrow1 = Obj("arrow1").transform;
        gm.arrow2 = Obj("arrow2").transform;
        gm.materialAttacker = new Material { name = "attacker" };
        gm.materialTarget = new Material { name = "target" };
        gm.materialWhite = new Material { name = "white" };
        gm.materialBlack = new Material { name = "black" };
        gm.myStones = new List<Stone>();
        gm.comStones = new List<Stone>();
        gm.deathMyStones = new List<Stone>();
        gm.deathComStones = new List<Stone>();
        // Handles are indexed 0 to 2 per side, the numbers shoot takes; the stones are named my0
        // to my2 and com0 to com2.
        gm.btnStones1 = Enumerable.Range(0, 3).Select(i => MakeStone("my" + i, "OurStone", gm.btnStonesParent1, gm.myStones)).ToArray();
        gm.btnStones2 = Enumerable.Range(0, 3).Select(i => MakeStone("com" + i, "ComStone", gm.btnStonesParent2, gm.comStones)).ToArray();

        // A round bumper on the right of the board's middle line.
        GameObject bumper = Obj("bumper", gm.stage1);
        // The bumper has no Rigidbody, so the physics trades no speed with it: a stone touching it
        // only brings OnCollisionEnter to both objects.
        bumper.transform.position = new Vector3(5, 0, 0);
        bumper.AddComponent<SphereCollider>();
        bumper.AddComponent<ReflectObject>();
    }

    /// <summary>A stone of radius 0.5 on a board that ends at 6 from its centre, with its sign and its handle.</summary>
    private static BtnStone MakeStone(string name, string tag, GameObject handles, List<Stone> side) {
        Stone stone = Add<Stone>(name, null, false);
        stone.gameObject.tag = tag;
        stone.thisG = stone.gameObject;
        stone.thisT = stone.transform;
        stone.thisR = stone.gameObject.AddComponent<Rigidbody>();
        // The physics cuts the speed by drag times the frame time each frame, so a stone slides
        // about speed / drag: at speed 3, about 2 units.
        stone.thisR.drag = 1.5f;
        stone.gameObject.AddComponent<SphereCollider>();
        stone.thisM = stone.gameObject.AddComponent<MeshRenderer>();
        stone.maxPosValue = 6;
        stone.sign = Add<StoneSign>(name + " sign", stone.gameObject, false);
        stone.sign.thisG = stone.sign.gameObject;
        stone.sign.thisT = stone.sign.transform;
        stone.btnStone = Add<BtnStone>(name + " handle", handles);
        stone.btnStone.stone = stone;
        side.Add(stone);
        return stone.btnStone;
    }
}
