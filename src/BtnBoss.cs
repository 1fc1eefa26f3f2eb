/*
 * Drives a boss stage marker on the stage map. On Start it reads this stage's record from
 * GameStatic.StagePrefs at idxBoss and compares the player's total stars with it. From that it
 * hides the marker, greys it out, or shows it with zero to three stars, and it records the outcome
 * in isUnlock and isNotStar. OnClickBoss later reads those two flags to either fire the stage
 * selection event or show a toast. For idxBoss 0 it also opens tutorial 0, with OnClickBoss as the
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
public class BtnBoss : MonoBehaviour
{
    /// <summary>
    /// Index into GameStatic.StagePrefs, shared by Start, OnClickBoss and SetStar.
    /// </summary>
    public int idxBoss;

    [SerializeField] GameObject[] dots;

    [SerializeField] Image img_boss;
    [SerializeField] Image star1;
    [SerializeField] Image star2;
    [SerializeField] Image star3;
    [SerializeField] Sprite spriteStar1;
    [SerializeField] Sprite spriteStar2;
    [SerializeField] Transform pivot;
    /// <summary>
    /// Set only in Start. Both stay false for a stage whose unlock value is 0, and OnClickBoss
    /// treats that as the generic locked case.
    /// </summary>
    private bool isUnlock;
    private bool isNotStar;
    void Start()
    {
        if (idxBoss == 0)
        {
            SceneWidget.Instance.tutorials.GetTutorial(0).Show(OnClickBoss, transform.position, new Vector2(120, 100));
        }

        // An unlock value of 0 deactivates the marker's own GameObject, so it is neither drawn nor
        // clickable.
        if (GameStatic.StagePrefs[idxBoss].unlock == 0)
        {
            isUnlock = false;
            img_boss.color = new Color(0.5f, 0.5f, 0.5f);
            SetStar(false);
            gameObject.SetActive(false);
            SetDots(false);
            return;
        }

        // The stage is opened but the player is short of stars, so the marker stays visible and
        // grey. A click then names the requirement: with 12 stars owned against a starCondition of
        // 15, the toast reads Requirement 15 star to unlock this stage.
        if (GameStatic.Star < GameStatic.StagePrefs[idxBoss].starCondition)
        {
            isUnlock = false;
            isNotStar = true;
            img_boss.color = new Color(0.5f, 0.5f, 0.5f);
            SetStar(false);
            SetDots(false);
            return;
        }
        else
        {
            isUnlock = true;
            img_boss.color = new Color(1, 1, 1);
            // level 0 means playable but without stars yet, so the map's OnFlag event is fired at
            // the pivot position. Values outside 0 to 3 match no case and leave the stars and dots
            // as the prefab had them.
            switch (GameStatic.StagePrefs[idxBoss].level)
            {
                case 0:
                    SetStar(false);
                    SetDots(false);
                    EventManager.TriggerEvent(EventID.SceneWidget.OnFlag, pivot.position);
                    break;
                case 1:
                    SetStar(true, 1);
                    SetDots(true);
                    break;
                case 2:
                    SetStar(true, 2);
                    SetDots(true);
                    break;
                case 3:
                    SetStar(true, 3);
                    SetDots(true);
                    break;
            }
        }
    }

    public void OnClickBoss()
    {
        // Indices above 59 always get the coming soon toast, and this is checked before the unlock
        // flags.
        if (idxBoss > 59)
        {
            Utils.ShowToast("Coming soon");
            return;
        }

        if (isUnlock)
        {
            SoundManager.Play("ButtonClickSFX");
            EventManager.TriggerEvent(EventID.SceneWidget.OnClickFlag, idxBoss);
        }
        else if (isNotStar)
        {
            Utils.ShowToast("Requirement " + GameStatic.StagePrefs[idxBoss].starCondition + " star to unlock this stage");
        }
        else
        {
            Utils.ShowToast("Stage locked!!!", 480, 50);
        }
    }

    /// <summary>
    /// First sets all three stars to isActive, then picks sprites by level. Level 2 gives
    /// spriteStar1, spriteStar1, spriteStar2, and level 3 gives spriteStar1 on all three.
    /// </summary>
    private void SetStar(bool isActive, int level = 0)
    {
        star1.gameObject.SetActive(isActive);
        star2.gameObject.SetActive(isActive);
        star3.gameObject.SetActive(isActive);

        if (isActive)
        {
            switch (level)
            {
                case 1:
                    // For idxBoss below 9, a level of 1 shows only the middle star, with
                    // spriteStar1. From index 9 on, all three stars stay shown and only the first
                    // uses spriteStar1.
                    if (idxBoss < 9)
                    {
                        star1.sprite = spriteStar2;
                        star2.sprite = spriteStar1;
                        star3.sprite = spriteStar2;

                        star1.gameObject.SetActive(false);
                        star2.gameObject.SetActive(true);
                        star3.gameObject.SetActive(false);
                    }
                    else
                    {
                        star1.sprite = spriteStar1;
                        star2.sprite = spriteStar2;
                        star3.sprite = spriteStar2;
                    }
                    
                    break;
                case 2:
                    star1.sprite = spriteStar1;
                    star2.sprite = spriteStar1;
                    star3.sprite= spriteStar2;
                    break;
                case 3:
                    star1.sprite = spriteStar1;
                    star2.sprite = spriteStar1;
                    star3.sprite = spriteStar1;
                    break;
            }
        }
    }

    /// <summary>
    /// Toggles every dot object together; an empty array does nothing.
    /// </summary>
    private void SetDots(bool status)
    {
        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].SetActive(status);
        }
    }
}
