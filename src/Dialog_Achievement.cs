/*
 * Builds the quest dialog's rows each time it is enabled, from a fixed list of main quests and the
 * daily quests held by its DailyAchievement. Each row gets the dialog and its quest, and calls
 * back into the dialog for icons by name and for the reward popup. Every row created is tracked in
 * items, so the next opening can destroy it before rebuilding.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest dialog. Each time it opens it lists every main quest under content and every daily
/// quest under contentDaily, one item made from the item prefabs per quest. Icons are the sprites
/// in icons / rewardIcons found by name.
/// </summary>
public class Dialog_Achievement : MonoBehaviour
{
    /// <summary>
    /// Must equal the number of entries in achievements, since GameStatic sizes AchievementPrefs by
    /// it with one record per quest index.
    /// </summary>
    public const int MainCount = 24;
    private const string Diamond = BaseAchievement.DiamondReward;
    private const string Potion = BaseAchievement.PotionReward;

    [SerializeField] private Transform content;
    [SerializeField] private Transform contentDaily;
    [SerializeField] private GameObject achievementItemPrefab;
    [SerializeField] private GameObject dailyAchievementItemPrefab;
    [SerializeField] private Sprite[] icons;
    [SerializeField] private Sprite[] rewardIcons;

    /// <summary>
    /// Each quest's index is its position in this list, and its progress is read from GameStatic
    /// through the lambda whenever that is evaluated.
    /// </summary>
    private readonly List<BaseAchievement> achievements = new List<BaseAchievement>
    {
        new BaseAchievement(0, "enemy", () => GameStatic.TrackingEnemiesDestroyed, 100, Diamond, 20),
        new BaseAchievement(1, "enemy", () => GameStatic.TrackingEnemiesDestroyed, 1000, Diamond, 100),
        new BaseAchievement(2, "soldier", () => GameStatic.TrackingEnemiesDestroyedBySoldier, 50, Diamond, 20),
        new BaseAchievement(3, "soldier", () => GameStatic.TrackingEnemiesDestroyedBySoldier, 500, Diamond, 100),
        new BaseAchievement(4, "tower", () => GameStatic.TrackingEnemiesDestroyedByTower, 50, Diamond, 20),
        new BaseAchievement(5, "tower", () => GameStatic.TrackingEnemiesDestroyedByTower, 500, Diamond, 100),
        new BaseAchievement(6, "hero", () => GameStatic.TrackingEnemiesDestroyedByHero, 50, Diamond, 20),
        new BaseAchievement(7, "hero", () => GameStatic.TrackingEnemiesDestroyedByHero, 500, Diamond, 100),
        new BaseAchievement(8, "tower_destroy", () => GameStatic.TrackingTowerDestroyed, 10, Potion, 20),
        new BaseAchievement(9, "tower_destroy", () => GameStatic.TrackingTowerDestroyed, 100, Potion, 100),
        new BaseAchievement(10, "hero_upgrade", () => GameStatic.TrackingHeroUpgrade, 5, Potion, 20),
        new BaseAchievement(11, "hero_upgrade", () => GameStatic.TrackingHeroUpgrade, 30, Potion, 100),
        new BaseAchievement(12, "star", () => GameStatic.TrackingStarEarned, 30, Diamond, 30),
        new BaseAchievement(13, "star", () => GameStatic.TrackingStarEarned, 150, Diamond, 150),
        new BaseAchievement(14, "boss", () => GameStatic.TrackingBossDestroyed, 5, Diamond, 30),
        new BaseAchievement(15, "boss", () => GameStatic.TrackingBossDestroyed, 20, Diamond, 150),
        new BaseAchievement(16, "gold", () => GameStatic.TrackingGoldEarned, 5000, Potion, 20),
        new BaseAchievement(17, "gold", () => GameStatic.TrackingGoldEarned, 50000, Potion, 100),
        new BaseAchievement(18, "castle", () => GameStatic.TrackingCastleUpgrade, 5, Potion, 20),
        new BaseAchievement(19, "castle", () => GameStatic.TrackingCastleUpgrade, 20, Potion, 100),
        new BaseAchievement(20, "win", () => GameStatic.TrackingWined, 10, Diamond, 30),
        new BaseAchievement(21, "win", () => GameStatic.TrackingWined, 50, Diamond, 150),
        new BaseAchievement(22, "lose", () => GameStatic.TrackingLosed, 5, Potion, 10),
        new BaseAchievement(23, "lose", () => GameStatic.TrackingLosed, 20, Potion, 50)
    };

    /// <summary>
    /// Created with the dialog and kept for the dialog's lifetime, so the daily list it exposes is
    /// the same one on every opening.
    /// </summary>
    private readonly DailyAchievement dailyAchievement = new DailyAchievement();
    private readonly List<GameObject> items = new List<GameObject>();

    public DailyAchievement GetDailyAchievement
    {
        get { return dailyAchievement; }
    }

    private void OnEnable()
    {
        // Removes the rows from the previous opening; without this, each opening would add another
        // full set under content and contentDaily.
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        items.Clear();

        for (int i = 0; i < achievements.Count; i++)
        {
            AchievementItem item = CreateItem(achievementItemPrefab, content).GetComponent<AchievementItem>();
            // indexMission is set before SetAchievementInfo, so the row already knows its quest
            // index when it is filled in.
            item.indexMission = i;
            item.SetAchievementInfo(this, achievements[i]);
        }
        List<BaseAchievementDaily> daily = dailyAchievement.GetDailyAchievements;
        for (int i = 0; i < daily.Count; i++)
        {
            DailyAchievementItem item = CreateItem(dailyAchievementItemPrefab, contentDaily).GetComponent<DailyAchievementItem>();
            item.indexMission = i;
            item.SetAchievementInfo(this, daily[i]);
        }
    }

    private GameObject CreateItem(GameObject prefab, Transform parent)
    {
        GameObject item = Instantiate(prefab);
        // Passing false keeps the prefab's local layout under the parent instead of preserving its
        // world position.
        item.transform.SetParent(parent, false);
        // Activates the copy whatever the prefab's own active state is, and records it in items
        // for the next rebuild.
        item.SetActive(true);
        items.Add(item);
        return item;
    }

    public void OnClickClose()
    {
        SoundManager.Play("ButtonClickSFX");
        // Only deactivates the dialog; its rows stay until the next OnEnable replaces them.
        gameObject.SetActive(false);
    }

    public Sprite GetIconByName(string name)
    {
        return FindByName(icons, name);
    }

    public Sprite GetRewardIconByName(string name)
    {
        return FindByName(rewardIcons, name);
    }

    /// <summary>
    /// Shows the reward just taken in a reward popup beside this dialog.
    /// </summary>
    public void GuiUnlockAchievement(string iconReward, int rewardValue)
    {
        // Any iconReward other than the potion name is shown as a diamond reward.
        GameStruct.CardRerward reward = iconReward == Potion
            ? new GameStruct.CardRerward(3, "Skill Potion", SceneWidget.Instance.GetPotionObject, rewardValue)
            : new GameStruct.CardRerward(0, "Diamond", SceneWidget.Instance.GetDiamondObject, rewardValue);

        GameObject viewPopup = Instantiate(Resources.Load<GameObject>("ui/Dialog_View"));
        // Parenting to this dialog's parent places the popup beside the dialog, so deactivating
        // the dialog does not hide the popup.
        viewPopup.transform.SetParent(transform.parent, false);
        viewPopup.GetComponent<Dialog_View>().InitReward(reward);
    }

    /// <summary>
    /// Searches linearly by exact sprite name; the first match wins, and null means no sprite has
    /// that name.
    /// </summary>
    private static Sprite FindByName(Sprite[] sprites, string name)
    {
        foreach (Sprite sprite in sprites)
        {
            if (sprite.name == name)
            {
                return sprite;
            }
        }
        return null;
    }
}
