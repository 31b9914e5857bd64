// Stands in for Unity's prefabs and art (engine assets, not written as such): the prefabs the scripts
// load from Resources "Prefabs", built in code, and blank placeholder clips, materials and sprites.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Helpers that build the prefab objects in code and hand them, with blank named clips, materials
/// and sprites, to Engine.AddResource.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Creates a bare object and attaches it with worldPositionStays false, so localPosition is
    /// measured from the parent; a null parent leaves it a root object, and the position defaults
    /// to zero.
    /// </summary>
    public static GameObject Make(string name, Transform parent, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    // Registers the prefabs and the blank art; call inside Engine.Build so that prefabs get no messages.
    public static void Register()
    {
        // All four prefabs go into the same "Prefabs" folder; the role and ball come with
        // components from Role and Ball below, while caidai and jinqiu are empty objects.
        Engine.AddResource("Prefabs", Role());
        Engine.AddResource("Prefabs", Ball());
        Engine.AddResource("Prefabs", Make("caidai", null));
        Engine.AddResource("Prefabs", Make("jinqiu", null));

        // Each clip is a blank AudioClip that carries only its name.
        foreach (var clip in new[] { "MainBG", "GameInBG", "Shoot", "Tackle1", "Tackle2", "Win", "Fail", "StartGame", "button",
            "TackleUp", "TackleDown", "GrabBall", "WinAdvance", "AttrUpgrade", "TabSwitch", "ChangeEquipment", "PurchaseItems",
            "GetGoldCoins", "Countdown_1" })
            Engine.AddResource("sound", new AudioClip(clip));

        // Icons and materials are named by the icon ids that theme.json gives.
        string json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Json", "theme.json"));
        // JsonUtility cannot parse a top-level array, so the file's array text is wrapped as the
        // Datas field of an object to match ThemeConfig.
        var themes = JsonUtility.FromJson<ThemeConfig>("{ \"Datas\":" + json + "}").Datas;
        // Keys are folder plus id, so an id that several themes share is registered only once in
        // each folder.
        var done = new HashSet<string>();
        foreach (var theme in themes)
        {
            // The id is the text after the first underscore, e.g. an icon "cloth_3" gives "3"; an
            // icon with no underscore makes index 1 throw.
            string id = theme.icon.Split('_')[1];
            // Type 1 gets a cloth icon and a role material, type 2 only a hat icon, and any other
            // type a ball icon and a ball material.
            string[] folders = theme.type == 1 ? new[] { "Image/Icon/cloth", "Material/RoleSprite" }
                : theme.type == 2 ? new[] { "Image/Icon/hat" } : new[] { "Image/Icon/ball", "Material/BallSprite" };
            foreach (var folder in folders)
            {
                if (!done.Add(folder + "/" + id)) continue;
                // Folders under "Material" get a Material and the rest get a Sprite; the cast to
                // Object gives both branches of the conditional one type.
                Engine.AddResource(folder, folder.StartsWith("Material") ? new Material(id) : (Object)new Sprite(id));
            }
        }
    }

    /// <summary>
    /// Builds the role: Animator states, each with a loop length in seconds and optional (time,
    /// method) events, e.g. Shoot lasts 0.8 s and calls ShootEvent at 0.3 s and ShootEndEvent at
    /// 0.7 s; then a raised trigger sphere, a bone chain that holds the cap, and named child
    /// points.
    /// </summary>
    public static GameObject Role()
    {
        var role = Make("role", null);
        var animator = role.AddComponent<Animator>();
        Engine.AddState(animator, "Idle", 1f);
        Engine.AddState(animator, "SmallRun", 0.8f);
        Engine.AddState(animator, "Run", 0.6f);
        Engine.AddState(animator, "Tackle", 0.8f);
        Engine.AddState(animator, "TackleUp", 0.6f, (0.5f, "TackleUpEvent"));
        Engine.AddState(animator, "Fall", 1.2f, (1.1f, "FallEndEvent"));
        Engine.AddState(animator, "SmallRunWave", 0.8f);
        Engine.AddState(animator, "RunWave", 0.6f);
        Engine.AddState(animator, "Shoot", 0.8f, (0.3f, "ShootEvent"), (0.7f, "ShootEndEvent"));
        Engine.AddState(animator, "Win", 1.5f);
        Engine.AddState(animator, "WinRun", 0.6f);
        Engine.AddState(animator, "Fail", 1.5f);
        // Physics.Step skips a pair when neither collider has a Rigidbody, so the kinematic body
        // lets this trigger meet static boxes such as AA and BB, and being kinematic keeps Step
        // from moving the role by velocity.
        var trigger = role.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.6f;
        trigger.center = new Vector3(0, 0.3f, 0);
        role.AddComponent<Rigidbody>().isKinematic = true;

        Transform t = role.transform;
        // Each bone becomes the child of the one before, so t ends at HeadNub and the cap holder
        // sits at the end of the chain.
        foreach (var bone in "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head/Bip001 HeadNub".Split('/'))
            t = Make(bone, t).transform;
        var cap = Make("Cap", t);
        cap.AddComponent<CapManager>();
        // Makes the eight children cap1 to cap8 under Cap.
        for (int i = 1; i <= 8; i++) Make("cap" + i, cap.transform);
        Make("RayPoint", role.transform);
        var ring = Make("Ring", role.transform);
        Make("arrow", ring.transform);
        Make("ring1", ring.transform);
        // A point 0.8 ahead of the role at ball height 0.3.
        Make("Ball", role.transform, new Vector3(0, 0.3f, 0.8f));
        var fx = Make("FX", role.transform);
        Make("jiasu", fx.transform);
        Make("yan", fx.transform);
        Make("character", role.transform).AddComponent<SkinnedMeshRenderer>();
        return role;
    }

    /// <summary>
    /// The ball's Rigidbody is not kinematic, so Physics.Step moves it by its velocity, and it can
    /// raise OnCollisionEnter against the solid boxes, since a non-trigger pair needs at least one
    /// non-kinematic body.
    /// </summary>
    public static GameObject Ball()
    {
        var ball = Make("Ball", null);
        ball.AddComponent<SphereCollider>().radius = 0.3f;
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<MeshRenderer>();
        return ball;
    }
}
