/*
 * Fills one row of the main achievement list from a BaseAchievement and lets the player claim its
 * reward. SetAchievementInfo has to run first: it stores the owning Dialog_Achievement and the
 * achievement, then draws the icons, localized texts and progress, and calls SetButton to pick the
 * button look. OnClickEarnAchievement reads those stored references, so setup must come before any
 * click.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AchievementItem : MonoBehaviour
{
    [SerializeField] private Image img_icon_achievement;
    [SerializeField] private Text txt_name_achievement;
    [SerializeField] private Text txt_desc_achievement;
    [SerializeField] private Image img_icon_reward;
    [SerializeField] private TextMeshProUGUI txt_num_reward;
    [SerializeField] private Image img_progress_reward;
    [SerializeField] private TextMeshProUGUI txt_progress_reward;
    [SerializeField] private Image img_button;
    [SerializeField] private Text txt_button;
    [SerializeField] private Sprite btnDisableSprite;
    [SerializeField] private Sprite btnEnableSprite;
   

    public int indexMission;
    private Dialog_Achievement _dialogAchievement;
    private BaseAchievement _achievement;

    public void SetAchievementInfo(Dialog_Achievement dialogAchievement, BaseAchievement achievement)
    {
        _dialogAchievement = dialogAchievement;
        _achievement = achievement;

        img_icon_achievement.sprite = dialogAchievement.GetIconByName(achievement.Icon);
        img_icon_reward.sprite = dialogAchievement.GetRewardIconByName(achievement.IconReward);

        // Localization keys are one-based while Id is zero-based, so an achievement with Id 0
        // reads mainQuestTitle1 and mainQuestDes1.
        txt_name_achievement.text = ScriptLocalization.Get("mainQuestTitle" + (achievement.Id + 1));
        txt_desc_achievement.text = ScriptLocalization.Get("mainQuestDes" + (achievement.Id + 1));
        txt_num_reward.text = "X" + achievement.RewardValue;
        txt_progress_reward.text = achievement.ProgressText();
        img_progress_reward.fillAmount = achievement.Progress();
        SetButton();
    }

    private void SetButton()
    {
        // The button offers RECEIVE only when Locked() is true and Earned() is false, and shows
        // RECEIVED once earned. When Locked() is false only the disabled sprite is set, and the
        // label keeps whatever text it already had.
        if (_achievement.Locked())
        {
            if (!_achievement.Earned())
            {
                txt_button.text = "RECEIVE";
                img_button.sprite = btnEnableSprite;
            } else
            {
                txt_button.text = "RECEIVED";
                img_button.sprite = btnDisableSprite;
            }
        } else
        {
            img_button.sprite = btnDisableSprite;
                
        }
    }

    public void OnClickEarnAchievement()
    {
        
        // This is the same test as SetButton's enabled case, so a click on an achievement that is
        // already claimed or not yet ready does nothing. After Reward(), the dialog shows the
        // reward popup, the button is redrawn and a notification event is raised.
        if (_achievement.Locked() && !_achievement.Earned())
        {
            _achievement.Reward();
            _dialogAchievement.GuiUnlockAchievement(_achievement.IconReward, _achievement.RewardValue);
            SetButton();
            EventManager.TriggerEvent(EventID.Notification.Achievement, null);
        }
    }
}
