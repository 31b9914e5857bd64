// Stands in for the Unity player: registers the scenes, prefabs and blank art, loads the first scene,
// then reads commands from standard input, one a line, advances frames and passes the input on.
//   wait S          run S seconds of game time
//   click PATH      tap the Button at that hierarchy path, e.g. Canvas/UIMainPanel/StartButton
//   touch X Y       finger down at screen pixels X Y;  drag X Y: finger moved;  release: finger up
//   key NAME        press a KeyCode for one frame, e.g. key Q
//   show            print what the screen shows, then the user's player, the ball and the roles
//   quit            end (so does the end of input)
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static float touchX, touchY;

    static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        if (int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out int seed)) UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Engine.Build(Prefabs.Register);
        SceneManager.LoadScene(Scenes.Loading);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            if (words[0] == "quit") break;
            try { Run(words); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line.Trim());
            }
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait": Engine.Run(Number(words[1])); return;
            case "click": Click(string.Join(" ", words, 1, words.Length - 1)); return;
            case "touch":
            case "drag":
                touchX = Number(words[1]);
                touchY = Number(words[2]);
                Engine.Touch(true, touchX, touchY);
                break;
            case "release": Engine.Touch(false, touchX, touchY); break;
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1], true)); break;
            case "show": Show(); return;
            default: throw new FormatException();
        }
        Engine.Frame();
    }

    static GameObject Find(string path)
    {
        var parts = path.Split('/', 2);
        foreach (var root in Engine.Roots)
            if (root.name == parts[0])
            {
                var found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (found != null) return found.gameObject;
            }
        return null;
    }

    static void Click(string path)
    {
        var go = Find(path);
        var button = go == null ? null : go.GetComponent<Button>();
        if (button == null) Console.WriteLine("click " + path + ": no such button");
        else if (!go.activeInHierarchy) Console.WriteLine("click " + path + ": not shown");
        else if (!button.interactable) Console.WriteLine("click " + path + ": not interactable");
        else
        {
            Console.WriteLine("click " + path);
            button.onClick.Invoke();
            Engine.Frame();
        }
    }

    static void Show()
    {
        var canvas = Find("Canvas");
        if (canvas != null) ShowTree(canvas.transform, 0);
        var roles = RoleManager.getMe();
        if (roles.PlayerSprite3D != null) ShowRole("player", roles.PlayerSprite3D);
        if (roles.BallSprite3D != null && roles.BallSprite3D.activeInHierarchy)
        {
            var ball = roles.BallSprite3D.GetComponent<BallController>();
            var holder = ball == null || ball.roleBase == null ? "none" : ball.roleBase == roles.PlayerSprite3D.GetComponent<RoleBase>() ? "player" : ball.roleBase.RoleType + " of group " + ball.roleBase.RoleGroup;
            Console.WriteLine("ball " + roles.BallSprite3D.transform.position + " held by " + holder);
        }
        foreach (var list in new[] { roles.TeammateSprite3D, roles.OpponentSprite3DList })
            if (list != null)
                foreach (var role in list) if (role != null && role.activeInHierarchy) ShowRole("role", role);
    }

    static void ShowTree(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var line = new string(' ', depth * 2) + t.gameObject.name;
        var text = t.GetComponent<Text>();
        if (text != null && text.text != "") line += ": " + text.text;
        var image = t.GetComponent<Image>();
        if (image != null && image.fillAmount < 1) line += " [fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + "]";
        var button = t.GetComponent<Button>();
        if (button != null && !button.interactable) line += " [not interactable]";
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) ShowTree(t.GetChild(i), depth + 1);
    }

    static void ShowRole(string label, GameObject go)
    {
        var role = go.GetComponent<RoleBase>();
        if (role == null || !go.activeInHierarchy) return;
        Console.WriteLine(label + " " + role.RoleType + " group " + role.RoleGroup + " at " + go.transform.position +
            " state " + role.RoleState + " speed " + role.MoveSpeed.ToString("0.000", CultureInfo.InvariantCulture) +
            (role.BallSprite3D != null ? " with ball" : ""));
    }
}
