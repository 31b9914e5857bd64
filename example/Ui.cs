// Stands in for the UI of Unity's scene "mian" (an engine asset, not written as such): the Canvas with
// every panel, its serialized fields wired and every child that the panels find by name.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the UI hierarchy: each panel component gets its serialized fields assigned here, and
/// other children get only the names its code looks up.
/// </summary>
static class Ui
{
    /// <summary>
    /// Every UI node is created with a RectTransform and attached with worldPositionStays false.
    /// </summary>
    public static GameObject Node(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static Text Txt(string name, Transform parent) => Node(name, parent).AddComponent<Text>();
    public static Image Img(string name, Transform parent) => Node(name, parent).AddComponent<Image>();

    /// <summary>
    /// A button is an Image plus a Button on one object; with label true it also gets a Text child
    /// named "Text".
    /// </summary>
    static Button Btn(string name, Transform parent, bool label = false)
    {
        var image = Img(name, parent);
        if (label) Txt("Text", image.transform);
        return image.gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// The node takes the component's type name, so Panel&lt;UIMainPanel&gt; makes
    /// Canvas/UIMainPanel, the prefix of click paths such as Canvas/UIMainPanel/StartButton.
    /// </summary>
    static T Panel<T>(Transform canvas) where T : MonoBehaviour => Node(typeof(T).Name, canvas).AddComponent<T>();

    // strength, dex, speed, shoot texts, each with a child "text" where the panel has one.
    static void AttrTexts(Transform parent, bool withChild)
    {
        foreach (var name in new[] { "strength", "dex", "speed", "shoot" })
        {
            var text = Txt(name, parent);
            // With withChild, each text gets a Text child named "text", e.g. speed/text.
            if (withChild) Txt("text", text.transform);
        }
    }

    // A league row: Info (Selected, number, name, score, reward) or Other (the promotion line).
    static void Rows(Transform content, int count)
    {
        // Rows are named Row1 to RowN; every row holds both an Info block and an Other block whose
        // Text gets a fixed label.
        for (int i = 1; i <= count; i++)
        {
            var row = Node("Row" + i, content).transform;
            var info = Node("Info", row).transform;
            Img("Selected", info);
            foreach (var name in new[] { "number", "name", "score", "reward" }) Txt(name, info);
            Txt("Text", Node("Other", row).transform).text = "升级区";
        }
    }

    public static void BuildCanvas()
    {
        // The panels are added under one root Canvas in the order built below, which is also the
        // child order in which Show prints them.
        var canvas = Node("Canvas", null).transform;

        var main = Panel<UIMainPanel>(canvas);
        var t = main.transform;
        main.levelText = Txt("levelText", t);
        main.MoneyText = Txt("MoneyText", t);
        main.StartButton = Btn("StartButton", t);
        main.AttrButton = Btn("AttrButton", t);
        // The guide, hand and streamer nodes are plain children of AttrButton, reached by name
        // rather than by field.
        foreach (var name in new[] { "Guide1", "Guide2", "Guide3", "Hand", "Streamer" }) Node(name, main.AttrButton.transform);
        main.PiFuButton = Btn("PiFuButton", t);
        main.LianSaiButton = Btn("LianSaiButton", t);
        main.TaskButton = Btn("TaskButton", t);
        main.MoneyButton = Btn("MoneyButton", t);
        // The field _p is given the Tip node under MoneyButton.
        main._p = Node("Tip", main.MoneyButton.transform);
        main.MainOutButton = Btn("MainOutButton", t);

        var match = Panel<UIMatchPanel>(canvas);
        t = match.transform;
        // This Animator gets no states, so the stub's Advance returns at once and no event ever
        // fires from it.
        match.MatchPanelAnimator = match.gameObject.AddComponent<Animator>();
        match.player = Img("player", t);
        // Names and icons sit under the player and other images; the icons sit one level down,
        // inside a node named Image.
        Txt("playerName", match.player.transform);
        Img("playerIcon", Node("Image", match.player.transform).transform);
        match.other = Img("other", t);
        Txt("otherName", match.other.transform);
        Img("otherIcon", Node("Image", match.other.transform).transform);
        match.Task = Img("Task", t);
        // Task1 to Task3 each hold ArmText and NumberText nodes, and each of those wraps a Text
        // named "Text".
        for (int i = 1; i <= 3; i++)
        {
            var task = Node("Task" + i, match.Task.transform).transform;
            Txt("Text", Node("ArmText", task).transform);
            Txt("Text", Node("NumberText", task).transform);
        }
        match.tishi = Txt("tishi", t);

        var gameIn = Panel<GameInPanel>(canvas);
        t = gameIn.transform;
        gameIn.DeFeng = Img("DeFeng", t);
        gameIn.Ball = Img("Ball", t);
        gameIn.Countdown = Img("Countdown", t);
        gameIn.CountdownText = Txt("CountdownText", gameIn.Countdown.transform);
        gameIn.StartCountdown = Txt("StartCountdown", t);

        var result = Panel<UIResultPanel>(canvas);
        t = result.transform;
        result.moneyText = Txt("moneyText", t);
        result.WinPanel = Node("WinPanel", t);
        var win = result.WinPanel.transform;
        result.WinRewardText = Txt("WinRewardText", win);
        result.WinScoreText = Txt("WinScoreText", win);
        result.WinLastText = Txt("WinLastText", win);
        result.WinNextText = Txt("WinNextText", win);
        result.WinBar = Img("WinBar", win);
        result.WinTishi = Img("WinTishi", win);
        // Five hint nodes, Tishi0 to Tishi4.
        for (int i = 0; i <= 4; i++) Node("Tishi" + i, result.WinTishi.transform);
        result.WinAdButton = Btn("WinAdButton", win);
        result.WinButton = Btn("WinButton", win);
        result.FailPanel = Node("FailPanel", t);
        var fail = result.FailPanel.transform;
        result.FailLastText = Txt("FailLastText", fail);
        result.FailNextText = Txt("FailNextText", fail);
        result.FailBar = Img("FailBar", fail);
        // FailBar gets red and yellow groups, each holding four images, e.g. red1 to red4.
        foreach (var color in new[] { "red", "yellow" })
        {
            var bar = Node(color, result.FailBar.transform).transform;
            for (int i = 1; i <= 4; i++) Img(color + i, bar);
        }
        result.FailAdBar = Img("FailAdBar", fail);
        // Of the result buttons, only FailAdButton gets a Text label.
        result.FailAdButton = Btn("FailAdButton", fail, true);
        result.FailFangQiButton = Btn("FailFangQiButton", fail);
        result.FailButton = Btn("FailButton", fail);
        result.RankBox = Node("RankBox", t);
        result.Content = Node("Content", result.RankBox.transform).transform;
        // The result's rank box and the league panel each get 22 rows.
        Rows(result.Content, 22);
        result.CloseButton = Btn("CloseButton", result.RankBox.transform);

        var chest = Panel<UIChestPanel>(canvas);
        t = chest.transform;
        chest.ChestImage = Img("ChestImage", t);
        chest.ChestIcon = Img("ChestIcon", t);
        chest.SkinIcon = Img("SkinIcon", t);
        chest.Attr = Node("Attr", t);
        AttrTexts(chest.Attr.transform, false);
        chest.OpenButton = Btn("OpenButton", t);
        chest.UseButton = Btn("UseButton", t);
        chest.CloseButton = Btn("CloseButton", t);

        var shiYong = Panel<UIShiYongPanel>(canvas);
        t = shiYong.transform;
        shiYong.Icon = Img("Icon", t);
        shiYong.Attr = Node("Attr", t).transform;
        AttrTexts(shiYong.Attr, true);
        shiYong.AdButton = Btn("AdButton", t);
        shiYong.Button = Btn("Button", t);

        var attr = Panel<UIAttrPanel>(canvas);
        t = attr.transform;
        attr.MoneyText = Txt("MoneyText", t);
        attr.BackButton = Btn("BackButton", t);
        // The local function captures t, so the five calls below must run while t still holds the
        // attr panel's transform; t is reassigned to the skin panel after them.
        Image Attr(string name)
        {
            var row = Img(name, t);
            var button = Btn("Button", row.transform);
            Txt("moneyText", Img("money", button.transform).transform);
            Img("ad", button.transform);
            Img("Bar", row.transform);
            Txt("BarText", row.transform);
            Node("Streamer", row.transform);
            return row;
        }
        // Each row repeats the same children: an upgrade Button with money text and ad images, a
        // Bar, a BarText and a Streamer.
        attr.AttrSpeed = Attr("AttrSpeed");
        attr.AttrLiliang = Attr("AttrLiliang");
        attr.AttrMinjie = Attr("AttrMinjie");
        attr.AttrSheji = Attr("AttrSheji");
        attr.AttrShouru = Attr("AttrShouru");

        var skin = Panel<UISkinPanel>(canvas);
        t = skin.transform;
        skin.MoneyText = Txt("MoneyText", t);
        skin.Attr = Img("Attr", t);
        AttrTexts(skin.Attr.transform, true);
        skin.BackButton = Btn("BackButton", t);
        skin.ClothButton = Btn("ClothButton", t);
        skin.HatButton = Btn("HatButton", t);
        skin.BallButton = Btn("BallButton", t);
        // Each tab button gets a child named "select".
        foreach (var tab in new[] { skin.ClothButton, skin.HatButton, skin.BallButton }) Node("select", tab.transform);
        skin.Content = Node("Content", t);
        // The skin grid has six slots, Item1 to Item6, each with use, skinIcon, HaveButton
        // (holding Equip and Equipped), VideoButton and BuyButton.
        for (int i = 1; i <= 6; i++)
        {
            var item = Node("Item" + i, skin.Content.transform).transform;
            Node("use", item);
            // skinIcon gets a Button added straight onto its Image instead of through Btn, so it
            // has no label.
            Img("skinIcon", item).gameObject.AddComponent<Button>();
            var have = Btn("HaveButton", item);
            Node("Equip", have.transform);
            Node("Equipped", have.transform);
            Btn("VideoButton", item, true);
            Btn("BuyButton", item, true);
        }

        var league = Panel<UILianSaiPanel>(canvas);
        league.BackButton = Btn("BackButton", league.transform);
        league.Content = Node("Content", league.transform).transform;
        Rows(league.Content, 22);

        var tasks = Panel<UITaskPanel>(canvas);
        t = tasks.transform;
        tasks.moneyText = Txt("moneyText", t);
        tasks.Task = Node("Task", t).transform;
        for (int i = 1; i <= 3; i++)
        {
            var task = Node("Task" + i, tasks.Task).transform;
            Txt("TaskArmText", task);
            Img("TaskBar", task);
            Txt("TaskBarText", task);
            Txt("MoneyText", Node("Money", task).transform);
            Img("ok", task);
        }
        tasks.TaskAdButton = Btn("TaskAdButton", t);
        tasks.TaskButton = Btn("TaskButton", t);

        // Panel names the node after its type, so canvas.Find("UIWordTip") returns the node just
        // created, and text_word becomes its child.
        Panel<UIWordTip>(canvas).text_word = Txt("text_word", canvas.Find("UIWordTip"));
    }
}
