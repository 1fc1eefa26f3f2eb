// The prefabs: those Resources.Load finds ("ui/loading", "ui/Dialog_View", "ui/toast") and those scene fields point at
// (reward icons, the busy overlay, the flag effect, achievement items).
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameObject busy, effectFlag, rewardDiamond, rewardPotion, rewardDragon, achievementItem, dailyAchievementItem;
    static GameObject[] rewardProps, rewardJewels, rewardHeroSouls, rewardSummonSouls;

    static void RegisterPrefabs()
    {
        GameObject loading = Prefab("Dialog_Loading", "ui/loading");
        Image panel = Img("LoadingPanel", UiRoot("LoadingCanvas", loading));
        panel.color = Color.black;
        Add<Dialog_Loading>(loading, "panel", panel, "duration", 0.5f);

        GameObject view = Prefab("Dialog_View", "ui/Dialog_View");
        view.AddComponent<RectTransform>();
        Img("ViewPanel", view);
        GameObject amount = Txt("TxtAmount", view).gameObject;
        amount.SetActive(false);
        Btn("BtnViewClose", view, 300, 200);
        Add<Dialog_View>(view, "content", Go("Content", view).transform, "txtAmount", amount);

        GameObject toast = Prefab("Toast", "ui/toast");
        GameObject toastCanvas = UiRoot("ToastCanvas", toast);
        Image bg = Img("ToastBG", toastCanvas);
        Add<Toast>(toast, "canvas", toastCanvas.GetComponent<RectTransform>(), "imgBG", bg, "txtMessage", Txt("ToastText", bg.gameObject));

        busy = Prefab("Busy");
        Img("BusySpinner", UiRoot("BusyCanvas", busy));
        effectFlag = Prefab("EffectFlag");
        effectFlag.AddComponent<SpriteRenderer>().sprite = Spr("effect_flag");

        rewardDiamond = Icon("Diamond");
        rewardPotion = Icon("Potion");
        rewardDragon = Icon("Dragon");
        rewardProps = Enumerable.Range(0, 6).Select(i => Icon("Prop" + i)).ToArray();
        rewardJewels = Enumerable.Range(0, 3).Select(i => Icon("Jewel" + i)).ToArray();
        rewardHeroSouls = Enumerable.Range(0, 7).Select(i => Icon("HeroSoul" + (90001 + i))).ToArray();
        rewardSummonSouls = Enumerable.Range(0, 15).Select(i => Icon("SummonSoul" + i)).ToArray();

        achievementItem = AchievementItemPrefab<AchievementItem>("AchievementItem", true);
        dailyAchievementItem = AchievementItemPrefab<DailyAchievementItem>("DailyAchievementItem", false);

        RegisterBattlePrefabs();
    }

    /// <summary>A reward icon: an image prefab that reward popups and cards copy.</summary>
    static GameObject Icon(string name)
    {
        GameObject icon = Prefab(name);
        icon.AddComponent<RectTransform>();
        icon.AddComponent<Image>().sprite = Spr("icon_" + name.ToLowerInvariant());
        return icon;
    }

    /// <summary>One achievement row; main rows use TextMeshPro for the reward and progress texts, daily rows plain texts.</summary>
    static GameObject AchievementItemPrefab<T>(string name, bool tmp) where T : Component
    {
        GameObject item = Prefab(name);
        item.AddComponent<RectTransform>();
        Img(name + "Bg", item);
        GameObject button = Btn("BtnReceive", item, 200, 0);
        Add<T>(item,
            "img_icon_achievement", Img("Icon", item, -250, 0),
            "txt_name_achievement", Txt("TxtName", item, "", -100, 20),
            "txt_desc_achievement", Txt("TxtDesc", item, "", -100, -10),
            "img_icon_reward", Img("RewardIcon", item, 80, 0),
            "txt_num_reward", tmp ? (object)Tmp("TxtNumReward", item) : Txt("TxtNumReward", item),
            "img_progress_reward", Img("Progress", item, 0, -30),
            "txt_progress_reward", tmp ? (object)Tmp("TxtProgress", item) : Txt("TxtProgress", item),
            "img_button", button.GetComponent<Image>(),
            "txt_button", Txt("TxtButton", button),
            "btnDisableSprite", Spr("btn_disable"),
            "btnEnableSprite", Spr("btn_enable"));
        return item;
    }
}
