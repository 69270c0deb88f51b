// The host's scenes, in place of Unity's scene files: level scenes built from text maps, the slideshow and the text screen.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    const float Cell = 3;

    // Walls reach from the floor's underside (so rays at the feet meet them) to above the runner's
    // jump, which rises about 7.3 units.
    const float WallHeight = 4 * Cell;

    /// <summary>
    /// Registers the scene of every configured level once, in the order of the levels, so the
    /// build index of a scene is the place of its first level (index 1, where the text screen's
    /// any key goes, is the slideshow). "Slideshow" and "TextScreen" are built in code; every
    /// other scene from its map, example/maps/[scene].txt.
    /// </summary>
    public static void RegisterAll()
    {
        List<string> names = new List<string>();
        foreach (LevelObject level in GameConfiguration.Current.Levels)
        {
            string name = level.Scene;
            if (names.Contains(name))
            {
                continue;
            }
            names.Add(name);

            if (name == "Slideshow")
            {
                Host.RegisterScene(name, BuildSlideshow);
            }
            else if (name == "TextScreen")
            {
                Host.RegisterScene(name, BuildTextScreen);
            }
            else
            {
                string map = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "maps", name + ".txt"));
                // The variation shown is the current level's, when that level is this scene.
                Host.RegisterScene(name, () => BuildLevel(map, LevelObject.Instance.Scene == name ? LevelObject.Instance.VariationIndex : 0));
            }
        }
    }

    static TextAsset ReadText(string file)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "_gameConfigurations", file)));
    }

    static GameObject Make(string name, Transform parent, Vector3 position, float yaw)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    public static void BuildSlideshow()
    {
        GameObject show = new GameObject("Slideshow");
        show.AddComponent<RawImage>();
        SlideshowScript script = show.AddComponent<SlideshowScript>();
        script.Images1 = Textures("slide1_", 5);
        script.Images2 = Textures("slide2_", 5);
        script.Captions = ReadText("Captions.txt");
        script.Caption = new GameObject("Caption").AddComponent<Text>();
    }

    static Texture[] Textures(string name, int count)
    {
        Texture[] textures = new Texture[count];
        for (int i = 0; i < count; i++)
        {
            textures[i] = new Texture();
            textures[i].name = name + (i + 1);
        }
        return textures;
    }

    public static void BuildTextScreen()
    {
        TextScreenScript script = new GameObject("TextScreen").AddComponent<TextScreenScript>();
        script.CreditText = ReadText("Credits.txt");
        script.EndText = ReadText("EndText.txt");
        script.Text = new GameObject("Text").AddComponent<Text>();
        script.TabbedText = new GameObject("TabbedText").AddComponent<Text>();
    }

    /// <summary>
    /// Builds a level scene from a map, one character a 3-unit cell, the top row furthest up (+z):
    /// # wall, . floor, P runner (facing up), F sleeping and R roaming family member (facing up),
    /// C cat and 1..9 its waypoints, S smoke, f fire, A alarm (on the wall face below it),
    /// D door, L locked door, $ penalty, T tripping object, E exit and a its assembly point,
    /// t side-step tutorial zone.
    /// </summary>
    public static void BuildLevel(string map, int variationIndex)
    {
        string[] rows = map.Replace("\r", "").TrimEnd('\n').Split('\n');
        int width = 0;
        foreach (string row in rows)
        {
            width = Mathf.Max(width, row.Length);
        }

        GameObject floor = Make("Floor", null, new Vector3(width * Cell / 2, -0.5f, (rows.Length - 1) * Cell / 2), 0);
        Box(floor, Vector3.zero, new Vector3(width * Cell, 1, rows.Length * Cell), false);

        new GameObject("Analytics").AddComponent<Analytics>();
        GameObject game = new GameObject("Game");
        game.AddComponent<GameScript>().ControlScheme = ScriptableObject.CreateInstance<ControlScheme>();
        game.AddComponent<GUIScript>();
        BuildCameras();

        VariationScript variation = new GameObject("Variation").AddComponent<VariationScript>();
        variation.Index = variationIndex;
        variation.IsStart = true;
        Transform root = variation.transform;

        List<ExitScript> exits = new List<ExitScript>();
        Transform assemblyPoint = null;
        for (int row = 0; row < rows.Length; row++)
        {
            for (int col = 0; col < rows[row].Length; col++)
            {
                Vector3 at = new Vector3(col * Cell + Cell / 2, 0, (rows.Length - 1 - row) * Cell);
                char c = rows[row][col];
                switch (c)
                {
                    case '#':
                        Wall(at, -1);
                        break;
                    case 'P':
                        // Half a cell right of its centre, because ConfigureControlScheme snaps x
                        // to roundTo(x, 3) - 1.5.
                        GameObject runner = Character("Player", root, at + new Vector3(Cell / 2, 0, 0), 0);
                        // Ignore Raycast, so the runner's own rays and its ground ray pass through it.
                        runner.layer = 2;
                        runner.AddComponent<PlayerScript>();
                        break;
                    case 'F':
                    case 'R':
                        FamilyScript family = Character("Family", root, at, 0).AddComponent<FamilyScript>();
                        family.CurrentState = c == 'F' ? FamilyScript.FamilyState.Asleep : FamilyScript.FamilyState.Running;
                        family.MaximumRadius = c == 'R' ? 6 : 0;
                        break;
                    case 'C':
                        GameObject cat = Make("Cat", root, at, 0);
                        cat.AddComponent<Animator>();
                        cat.AddComponent<CatScript>();
                        break;
                    case 'S':
                        GameObject smoke = Make("Smoke", root, at + new Vector3(0, 1, 0), 0);
                        smoke.transform.localScale = new Vector3(Cell, Cell, Cell);
                        smoke.AddComponent<SmokeScript>();
                        break;
                    case 'f':
                        BuildFire(root, at);
                        break;
                    case 'A':
                        Wall(at, -1);
                        // Yaw 270 puts the alarm's zone (local -x) on the cell below, for a
                        // runner heading 0.
                        GameObject alarm = Make("Alarm", root, at - new Vector3(0, 0, Cell / 2), 270);
                        alarm.AddComponent<AlarmScript>();
                        alarm.AddComponent<AlarmVolumeControl>();
                        break;
                    case 'D':
                    case 'L':
                        bool upAndDown = At(rows, col - 1, row) == '#' && At(rows, col + 1, row) == '#';
                        BuildDoor(root, at, upAndDown ? 90 : 0, c == 'L');
                        break;
                    case '$':
                        Make("Penalty", root, at + new Vector3(0, 0.5f, 0), 0).AddComponent<CollectableScript>();
                        break;
                    case 'T':
                        GameObject tripable = Make("Tripable", root, at, 0);
                        Box(tripable, new Vector3(0, 0.5f, 0), Vector3.one, false);
                        tripable.AddComponent<TripableScript>();
                        // Heavy enough that the runner's kick (750 and up) does not send it over the walls.
                        tripable.GetComponent<Rigidbody>().mass = 5;
                        break;
                    case 'E':
                        GameObject exit = Make("Exit", root, at, 0);
                        Box(exit, new Vector3(0, WallHeight / 2, 0), new Vector3(Cell, WallHeight, Cell), true);
                        exits.Add(exit.AddComponent<ExitScript>());
                        break;
                    case 'a':
                        assemblyPoint = Make("AssemblyPoint", root, at, 0).transform;
                        break;
                    case 't':
                        GameObject tutorial = Make("Tutorial", root, at, 0);
                        Box(tutorial, new Vector3(0, Cell / 2, 0), new Vector3(Cell, Cell, Cell), true);
                        tutorial.AddComponent<TutorialScript>();
                        break;
                    default:
                        if (c >= '1' && c <= '9')
                        {
                            CatWaypointScript waypoint = Make("Waypoint" + c, root, at, 0).AddComponent<CatWaypointScript>();
                            waypoint.ID = c - '1';
                        }
                        break;
                }
            }
        }

        foreach (ExitScript exit in exits)
        {
            exit.AssemblyPoint = assemblyPoint;
            if (assemblyPoint != null)
            {
                // Faces away from the exit, so the family lines up between the two.
                Vector3 away = assemblyPoint.position - exit.transform.position;
                assemblyPoint.rotation = Quaternion.Euler(0, Mathf.Atan2(away.x, away.z) * Mathf.Rad2Deg, 0);
            }
        }
    }

    static void Wall(Vector3 at, float bottom)
    {
        Box(Make("Wall", null, at, 0), new Vector3(0, (WallHeight + bottom) / 2, 0), new Vector3(Cell, WallHeight - bottom, Cell), false);
    }

    static char At(string[] rows, int col, int row)
    {
        return row >= 0 && row < rows.Length && col >= 0 && col < rows[row].Length ? rows[row][col] : '#';
    }

    static void BuildCameras()
    {
        GameObject main = Make("Main Camera", null, new Vector3(0, 5, -5), 0);
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        CameraScript cameraScript = main.AddComponent<CameraScript>();
        cameraScript.MegaStarBurst = Particles("MegaStarBurst", main.transform);
        cameraScript.TimePenalty = Particles("TimePenalty", main.transform);
        cameraScript.NegativeTen = Particles("NegativeTen", main.transform);
        cameraScript.FamilyRescued = Particles("FamilyRescued", main.transform);
        cameraScript.PlusTwenty = Particles("PlusTwenty", main.transform);
        cameraScript.Bronze = Particles("Bronze", main.transform);
        cameraScript.Silver = Particles("Silver", main.transform);
        cameraScript.Gold = Particles("Gold", main.transform);
        cameraScript.Lock = Particles("Lock", main.transform);

        GameObject fog = Make("__fx_playerFog", main.transform, main.transform.position, 0);
        for (int i = 1; i <= 3; i++)
        {
            Make("fog_layer" + i, fog.transform, main.transform.position, 0).AddComponent<MeshRenderer>();
        }

        cameraScript.UICamera = new GameObject("UI Camera").AddComponent<Camera>();
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Make(name, parent, parent.position, 0).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// A runner or family member: pivot at the feet, a box body with a Rigidbody, and the boy and
    /// girl models with the renderers CharacterUtility looks for.
    /// </summary>
    static GameObject Character(string name, Transform parent, Vector3 at, float yaw)
    {
        GameObject body = Make(name, parent, at, yaw);
        Box(body, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
        body.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        Model(body.transform, "boy_anim", "geo_grp/boy_geo");
        Model(body.transform, "girl_anim", "geo_grp/girl_geo", "skeleton/root_jnt/back_jnt/torso_jnt/neck_jnt/head_jnt/hair_geo");
        return body;
    }

    static void Model(Transform body, string name, params string[] renderers)
    {
        GameObject model = Make(name, body, body.position, body.eulerAngles.y);
        model.AddComponent<Animator>();
        foreach (string path in renderers)
        {
            Transform parent = model.transform;
            foreach (string part in path.Split('/'))
            {
                Transform child = parent.Find(part);
                if (child == null)
                {
                    child = Make(part, parent, parent.position, parent.eulerAngles.y).transform;
                }
                parent = child;
            }
            parent.gameObject.AddComponent<MeshRenderer>();
        }
    }

    static void BuildFire(Transform parent, Vector3 at)
    {
        GameObject fire = Make("Fire", parent, at, 0);
        Box(fire, new Vector3(0, Cell / 2, 0), new Vector3(Cell, Cell, Cell), true);
        AudioSource sound = fire.AddComponent<AudioSource>();
        sound.clip = GameConfiguration.Current.AudioFire;
        sound.loop = true;
        fire.AddComponent<DamageScript>();
        fire.AddComponent<FlameScript2>();

        Make("Flames", fire.transform, at, 0).AddComponent<ParticleSystem>();
        Make("Smoke", fire.transform, at + new Vector3(0, 2, 0), 0).AddComponent<ParticleSystem>();
        Make("Glow", fire.transform, at + new Vector3(0, 3, 0), 0).AddComponent<Projector>().material = new Material();
        Make("Light", fire.transform, at + new Vector3(0, 1, 0), 0).AddComponent<Light>();
    }

    /// <summary>
    /// A door across its cell: yaw 90 for a passage up and down the map (Direction 0), yaw 0 for
    /// one across it (Direction 270). Its leaf is thin along the passage; a DoorHelper trigger on
    /// the Ignore Raycast layer covers the door's cell, and a wall stands over the leaf.
    /// </summary>
    static void BuildDoor(Transform parent, Vector3 at, float yaw, bool locked)
    {
        GameObject door = Make(locked ? "LockedDoor" : "Door", parent, at, yaw);
        DoorScript script = door.AddComponent<DoorScript>();
        script.LockedV1 = locked;
        script.LockedV2 = locked;
        script.LockedV3 = locked;

        GameObject leaf = Make("Leaf", door.transform, at + new Vector3(0, Cell / 2, 0), yaw);
        leaf.transform.localScale = new Vector3(1, Cell, Cell);
        leaf.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
        leaf.AddComponent<DoorSwing>();

        Wall(at, Cell);

        GameObject helper = Make("DoorHelper", parent, at, yaw - 90);
        helper.layer = 2;
        Box(helper, new Vector3(0, Cell / 2, 0), new Vector3(Cell, Cell, Cell), true);
        helper.AddComponent<DoorHelper>();
    }
}

/// <summary>
/// Plays the part of Unity's door animation: once its Animator has "isOpen", the leaf swings 90
/// degrees onto the side of its own cell, in the wall line, clear of the lanes before and after it.
/// </summary>
public class DoorSwing : MonoBehaviour
{
    void Update()
    {
        if (GetComponent<Animator>().GetBool("isOpen"))
        {
            transform.localPosition = new Vector3(0, 1.5f, -1.5f);
            transform.localRotation = Quaternion.Euler(0, 90, 0);
        }
    }
}
