// Stands in for Unity's two scenes (engine assets, not written as such): the loading scene and the
// scene "mian", built in code with every object and serialized field the scripts expect.
using UnityEngine;

static class Scenes
{
    /// <summary>
    /// Program loads this scene first.
    /// </summary>
    public const string Loading = "load";

    public static void Register()
    {
        // Each scene name is registered with the method that builds its objects.
        Engine.AddScene(Loading, BuildLoading);
        Engine.AddScene("mian", BuildMain);
    }

    /// <summary>
    /// The loading scene holds a Canvas whose UILoad bar starts empty (fillAmount 0), plus a root
    /// SDK object that carries UnityToAndroid.
    /// </summary>
    static void BuildLoading()
    {
        var canvas = Ui.Node("Canvas", null).transform;
        var load = Ui.Node("UILoad", canvas).AddComponent<UILoad>();
        load.bar = Ui.Img("bar", load.transform);
        load.bar.fillAmount = 0;
        Prefabs.Make("SDK", null).AddComponent<UnityToAndroid>();
    }

    static void BuildMain()
    {
        BuildMap();
        var camera = Prefabs.Make("Main Camera", null);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraManager>();
        Ui.BuildCanvas();
    }

    /// <summary>
    /// A marker on the ground (y 0) at x, z, turned by yaw about the vertical axis; a yaw of 180
    /// faces it toward -z.
    /// </summary>
    static GameObject Point(string name, Transform parent, float x, float z, float yaw = 0)
    {
        var point = Prefabs.Make(name, parent, new Vector3(x, 0, z));
        point.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        return point;
    }

    static void Box(string name, Transform parent, Vector3 center, Vector3 size, bool trigger = false)
    {
        // The box is placed by the object's local position, and its size is set after
        // AddComponent, replacing the default of 1 on each axis.
        var box = Prefabs.Make(name, parent, center).AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
    }

    // Camera points behind and above; the follow camera keeps their x and z offset from the player.
    static void CameraPoint(string name, Transform parent, float height, float pitch)
    {
        // The point sits 9 units behind its parent on local z at the given height, tilted down by
        // pitch degrees.
        var point = Prefabs.Make(name, parent, new Vector3(0, height, -9));
        point.transform.localRotation = Quaternion.Euler(pitch, 0, 0);
    }

    // A 20 x 40 pitch along z: the user's team (group 0) defends AGoal (z -20) and attacks BGoal (z +20).
    static void BuildMap()
    {
        var map = Prefabs.Make("Map", null).transform;
        map.gameObject.AddComponent<GameController>();

        // The player starts at z -6 with a Ball marker 1 unit ahead of it, and three camera points
        // whose heights and tilts are given below.
        var start = Point("PlayerStartPoint", map, 0, -6);
        Prefabs.Make("Ball", start.transform, new Vector3(0, 0.3f, 1));
        CameraPoint("Camera", start.transform, 8, 40);
        CameraPoint("MainCameraPoint", start.transform, 8, 40);
        CameraPoint("SkillCameraPoint", start.transform, 3, 15);

        // sign turns the Left and Right points toward midfield, e.g. AGoal at z -19.5 with sign 1
        // puts them at world z -12.5, and BGoal with -1 at z 12.5.
        foreach (var (goal, z, sign) in new[] { ("AGoal", -19.5f, 1f), ("BGoal", 19.5f, -1f) })
        {
            var attack = Prefabs.Make("AttackPoint", Point(goal, map, 0, z).transform);
            Prefabs.Make("Left", attack.transform, new Vector3(-3, 0, sign * 7));
            Prefabs.Make("Right", attack.transform, new Vector3(3, 0, sign * 7));
        }
        // An empty marker named Ball at the centre spot.
        Prefabs.Make("Ball", map, new Vector3(0, 0.3f, 0));

        // A2, B2 and B3 each appear twice, once at each x, and each A3 point carries its own
        // Camera point.
        Point("A1", map, 0, -17);
        Point("A2", map, -5, -11);
        Point("A2", map, 5, -11);
        foreach (var x in new[] { -4f, 4f }) CameraPoint("Camera", Point("A3", map, x, -3).transform, 8, 40);
        Point("B1", map, 0, 17, 180);
        Point("B2", map, -5, 11, 180);
        Point("B2", map, 5, 11, 180);
        Point("B3", map, -4, 3, 180);
        Point("B3", map, 4, 3, 180);

        // The goal boxes A and B lie just past the goal lines at z ±21; the end walls centred at x
        // ±7 with width 8 span x 3 to 11, leaving the 6-wide goal mouth from -3 to 3 open.
        Box("A", map, new Vector3(0, 0.3f, -21), new Vector3(6, 2, 1));
        Box("B", map, new Vector3(0, 0.3f, 21), new Vector3(6, 2, 1));
        Box("wall", map, new Vector3(-11, 0.3f, 0), new Vector3(1, 2, 42));
        Box("wall", map, new Vector3(11, 0.3f, 0), new Vector3(1, 2, 42));
        foreach (var z in new[] { -20.5f, 20.5f })
        {
            Box("wall", map, new Vector3(-7, 0.3f, z), new Vector3(8, 2, 1));
            Box("wall", map, new Vector3(7, 0.3f, z), new Vector3(8, 2, 1));
        }
        // AA and BB are 12 by 6 trigger boxes in front of each goal, centred at z ±17.
        Box("AA", map, new Vector3(0, 0.3f, -17), new Vector3(12, 2, 6), true);
        Box("BB", map, new Vector3(0, 0.3f, 17), new Vector3(12, 2, 6), true);
    }
}
