// Scene "map": the world map with its stage buttons, header and the dialogs SceneWidget opens.
using System.Linq;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Stage buttons lie along the two maps; every fifth stage (0, 5, ...) is a boss.</summary>
    static Vector2 StagePosition(int i)
    {
        return new Vector2(-19f + i * 38f / (GameStatic.StageCount - 1), (i % 4 - 1.5f) * 1.2f);
    }

    static void BuildMap()
    {
        Camera camera = MainCamera();
        GameObject map = Go("Map");
        TiledMap map1 = Add<TiledMap>(Go("TiledMap1", map, -20, 6), "NumTilesWide", 50, "NumTilesHigh", 30, "TileWidth", 40, "TileHeight", 40, "ExportScale", 0.01f);
        TiledMap map2 = Add<TiledMap>(Go("TiledMap2", map, 0, 6), "NumTilesWide", 50, "NumTilesHigh", 30, "TileWidth", 40, "TileHeight", 40, "ExportScale", 0.01f);

        BtnFlag[] flags = new BtnFlag[GameStatic.StageCount];
        for (int i = 0; i < GameStatic.StageCount; i++)
        {
            Vector2 p = StagePosition(i);
            Vector2 next = StagePosition(i + 1);
            bool boss = i % 5 == 0;
            GameObject button = Go((boss ? "Boss" : "Flag") + i, map, p.x, p.y);
            Image image = button.AddComponent<Image>();
            image.sprite = Spr(boss ? "boss" + i : "flag_lock");
            GameObject[] dots = Enumerable.Range(1, 3).Select(d => Go("Dot" + d, button, p.x + (next.x - p.x) * d / 4, p.y + (next.y - p.y) * d / 4)).ToArray();
            Image[] stars = Enumerable.Range(1, 3).Select(s => Img("Star" + s, button, p.x + (s - 2) * 0.3f, p.y - 0.4f)).ToArray();
            if (boss)
            {
                Add<BtnBoss>(button, "idxBoss", i, "dots", dots, "img_boss", image, "star1", stars[0], "star2", stars[1], "star3", stars[2],
                    "spriteStar1", Spr("star_on"), "spriteStar2", Spr("star_off"), "pivot", Go("Pivot", button, p.x, p.y - 0.25f).transform);
            }
            else
            {
                flags[i] = Add<BtnFlag>(button, "idxLevel", i, "dots", dots, "flag", image, "spriteLock", Spr("flag_lock"),
                    "spriteFlag0", Spr("flag_0"), "spriteFlag1", Spr("flag_1"), "spriteFlag2", Spr("flag_2"), "spriteFlag3", Spr("flag_3"),
                    "star1", stars[0], "star2", stars[1], "star3", stars[2], "spriteStar1", Spr("star_on"), "spriteStar2", Spr("star_off"));
            }
        }

        GameObject canvas = UiRoot("Canvas");
        GameObject widget = Go("SceneWidget", canvas);
        GameObject header = Go("Header", widget, 0, 330);
        Image imgHeader = Img("ImgHeader", header, -560, 330);
        Text txtDiamond = Txt("TxtDiamond", header, "0", 300, 330);
        Text txtStar = Txt("TxtStar", header, "0", 450, 330);
        string[] buttons =
        {
            "BtnSetting", "BtnMission", "BtnVipCard", "BtnPVP", "BtnTreasure", "BtnHero", "BtnSoldier", "BtnSkill", "BtnStore",
            "BtnDaily", "BtnItems", "BtnArena", "BtnRate", "BtnRank", "BtnFacebook", "BtnLina", "BtnThad",
        };
        var btn = buttons.Select((n, i) => Btn(n, widget, -600 + i * 75, -320)).ToDictionary(b => b.name);
        GameObject gift = Btn("BtnGift", widget, 600, 200);
        GameObject[] sales = Enumerable.Range(0, GameStatic._packageSale.Length).Select(i => Btn("BtnSale" + i, widget, 600, 120 - i * 80)).ToArray();

        GameObject battleView = Go("BattleView", canvas, active: false);
        Btn("BtnBattleClose", battleView);
        GameObject enterName = Go("Dialog_EnterName", canvas, active: false);
        string[] plain = { "Dialog_Heroes", "Dialog_Soldier", "Dialog_Skill", "Dialog_Store", "Dialog_DailyLogin", "Dialog_Items", "Dialog_Lina", "Dialog_Thad", "Dialog_Gift" };
        GameObject[] plainDialogs = plain.Select(n => Go(n, canvas, active: false)).ToArray();

        SceneWidget sceneWidget = widget.AddComponent<SceneWidget>();
        Set(sceneWidget,
            "canvas", canvas.transform,
            "dialogBattleView", battleView,
            "Dialog_Heroes", plainDialogs[0], "Dialog_Soldier", plainDialogs[1], "Dialog_Skill", plainDialogs[2],
            "Dialog_Store", plainDialogs[3], "Dialog_DailyLogin", plainDialogs[4], "Dialog_Items", plainDialogs[5],
            "Dialog_Lina", plainDialogs[6], "Dialog_Thad", plainDialogs[7], "Dialog_Gift", plainDialogs[8],
            "Dialog_Setting", SettingDialog(canvas),
            "Dialog_VIPCard", VipCardDialog(canvas, sceneWidget),
            "Dialog_Achievement", AchievementDialog(canvas),
            "Dialog_Treasure", TreasureDialog(canvas),
            "Dialog_PVP", PvpDialog(canvas),
            "btnGift", gift,
            "tfSoldierButton", btn["BtnSoldier"].transform,
            "tfTreasureButton", btn["BtnTreasure"].transform,
            "tfHeroButton", btn["BtnHero"].transform,
            "tfSkillButton", btn["BtnSkill"].transform,
            "tfFlagButton2", flags[1], "tfFlagButton3", flags[2], "tfFlagButton4", flags[3],
            "mainCamera", camera,
            "tiledMap1", map1, "tiledMap2", map2,
            "txt_diamond", txtDiamond, "txt_star", txtStar, "imgHeader", imgHeader,
            "spriteHeaders", Enumerable.Range(0, 7).Select(i => Spr("header_" + (90001 + i))).ToArray(),
            "effectFlag", effectFlag,
            "diamond", rewardDiamond, "props", rewardProps, "jewels", rewardJewels, "potion", rewardPotion,
            "heroSouls", rewardHeroSouls, "summonSouls", rewardSummonSouls, "dragon", rewardDragon,
            "packageBtn", sales,
            "Loading", busy,
            "_dialogEnterName", enterName);
    }

    /// <summary>A sliding dialog: inactive, a panel image, and a root that slides in from above (end).</summary>
    static (GameObject dialog, Image panel, GameObject root) SlideDialog(string name, GameObject canvas)
    {
        GameObject dialog = Go(name, canvas, active: false);
        Image panel = Img(name + "Panel", dialog);
        panel.color = new Color(0, 0, 0, 0);
        GameObject root = Go(name + "Root", dialog, 0, 0, active: false);
        return (dialog, panel, root);
    }

    static GameObject SettingDialog(GameObject canvas)
    {
        var d = SlideDialog("Dialog_Setting", canvas);
        Btn("BtnSettingClose", d.root, 3, 2);
        GameObject music = Btn("BtnSettingMusic", d.root, -1, 0);
        GameObject sound = Btn("BtnSettingSound", d.root, 1, 0);
        Add<Dialog_Setting>(d.dialog, "panel", d.panel, "root", d.root.transform, "end", new Vector2(0, 10), "color", new Color(0, 0, 0, 0),
            "mute_music", Img("MuteMusic", music).gameObject, "mute_sound", Img("MuteSound", sound).gameObject);
        return d.dialog;
    }

    static GameObject VipCardDialog(GameObject canvas, SceneWidget sceneWidget)
    {
        var d = SlideDialog("Dialog_VipCard", canvas);
        Btn("BtnVipClose", d.root, 3, 2);
        GameObject buy = Btn("BtnVipBuy", d.root, 0, -1.5f);
        Add<Dialog_VipCard>(d.dialog, "panel", d.panel, "root", d.root.transform, "end", new Vector2(0, 10), "color", new Color(0, 0, 0, 0),
            "vipExpire", Txt("TxtVipExpire", d.root, "", 0, 0.5f), "_btnBuy", buy, "_sceneWidget", sceneWidget);
        return d.dialog;
    }

    static GameObject AchievementDialog(GameObject canvas)
    {
        GameObject dialog = Go("Dialog_Achievement", canvas, active: false);
        Img("AchievementPanel", dialog);
        Btn("BtnAchievementClose", dialog, 560, 300);
        string[] icons = { "enemy", "soldier", "tower", "hero", "tower_destroy", "hero_upgrade", "star", "boss", "gold", "castle", "win", "lose", "daily", "item", "skill", "video" };
        Add<Dialog_Achievement>(dialog,
            "content", Go("Content", dialog, -300, 0).transform,
            "contentDaily", Go("ContentDaily", dialog, 300, 0).transform,
            "achievementItemPrefab", achievementItem,
            "dailyAchievementItemPrefab", dailyAchievementItem,
            "icons", icons.Select(n => Spr(n)).ToArray(),
            "rewardIcons", new[] { Spr(BaseAchievement.DiamondReward), Spr(BaseAchievement.PotionReward) });
        return dialog;
    }

    static GameObject TreasureDialog(GameObject canvas)
    {
        GameObject dialog = Go("Dialog_Treasure", canvas, active: false);
        Img("TreasurePanel", dialog);
        Add<Dialog_Treasure>(dialog, "btnClose", Btn("BtnTreasureClose", dialog, 560, 300).transform);
        return dialog;
    }

    /// <summary>
    /// The PVP dialog: an opponent card (InforPlayerPVP, filled with the opponent as a list would fill it when the dialog
    /// shows) and the opponent panel it opens (Dialog_PVP.opponentInfo).
    /// </summary>
    static GameObject PvpDialog(GameObject canvas)
    {
        GameObject dialog = Go("Dialog_PVP", canvas, active: false);
        Img("PvpPanel", dialog);
        Btn("BtnPvpClose", dialog, 560, 300);
        InforPlayerPVP card = OpponentCard("OpponentCard", dialog, -300, true);
        InforPlayerPVP info = OpponentCard("OpponentInfo", dialog, 200, false);
        Dialog_PVP pvp = Add<Dialog_PVP>(dialog, "opponentInfo", info);
        card._dialogPVP = info._dialogPVP = pvp;
        Add<OpponentList>(dialog, "card", card, "opponent", new PlayerInfomation
        {
            id = "1", idUser = "opponent-1", name = "Opponent", rank = "1", power = "1200", country = "VN", energy = "5",
            avatar = "http://game-server.example/avatar/opponent-1.png",
        });
        return dialog;
    }

    /// <summary>The opponents list, whose code is not in the project: it fills its card when the dialog shows.</summary>
    public class OpponentList : MonoBehaviour
    {
        public InforPlayerPVP card;
        public PlayerInfomation opponent;

        void OnEnable()
        {
            card.SettingInfoPlayer(opponent);
        }
    }

    static InforPlayerPVP OpponentCard(string name, GameObject parent, float x, bool active)
    {
        GameObject card = Btn(name, parent, x, 0, active);
        return Add<InforPlayerPVP>(card,
            "_avatar", Img(name + "Avatar", card, x - 100, 0),
            "_txtName", Txt(name + "Name", card, "", x, 30),
            "_txtRank", Txt(name + "Rank", card, "", x, 0),
            "_txtLevel", Tmp(name + "Power", card));
    }
}
