/*
 * Drives a regular stage flag on the map with the same rules as the boss marker. SetFlag runs from
 * Start and reads StagePrefs at idxLevel together with GameStatic.Star. It then hides the flag,
 * shows the lock sprite, or shows a flag sprite with zero to three stars, and stores the outcome
 * in isUnlock and isNotStar for OnClickFlag. Tutorial7, Tutorial19 and Tutorial31 can be called on
 * every flag, but each one opens its tutorial only on the flag whose idxLevel matches.
 */
using UnityEngine;
using UnityEngine.UI;
public class BtnFlag : MonoBehaviour
{
    /// <summary>
    /// Index into GameStatic.StagePrefs, shared by SetFlag, the tutorial methods, OnClickFlag and
    /// SetStar.
    /// </summary>
    [SerializeField] private int idxLevel;
    [SerializeField] GameObject[] dots;
    [SerializeField] Image flag;
    [SerializeField] Sprite spriteLock;
    [SerializeField] Sprite spriteFlag0;
    [SerializeField] Sprite spriteFlag1;
    [SerializeField] Sprite spriteFlag2;
    [SerializeField] Sprite spriteFlag3;
    [SerializeField] Image star1;
    [SerializeField] Image star2;
    [SerializeField] Image star3;
    [SerializeField] Sprite spriteStar1;
    [SerializeField] Sprite spriteStar2;

    private bool isUnlock;
    private bool isNotStar;
    private void SetFlag()
    {
        // An unopened stage deactivates the whole flag object, so it is not shown at all.
        if(GameStatic.StagePrefs[idxLevel].unlock == 0)
        {
            isUnlock = false;
            flag.sprite = spriteLock;
            SetStar(false);
            gameObject.SetActive(false);
            SetDots(false);
            return;
        }

        // The stage is opened but below starCondition, so the lock sprite shows. isNotStar makes a
        // click report the needed star count instead of the generic locked toast.
        if (GameStatic.Star < GameStatic.StagePrefs[idxLevel].starCondition)
        {
            isUnlock = false;
            isNotStar = true;
            flag.sprite = spriteLock;
            SetStar(false);
            SetDots(false);
            return;
        }
        else
        {
            isUnlock = true;
            // The flag sprite follows the stage's star level. Level 0 also fires OnFlag at a point
            // 0.25 units below the flag, where BtnBoss uses its pivot instead. A level outside 0
            // to 3 keeps the current sprite.
            switch (GameStatic.StagePrefs[idxLevel].level)
            {
                case 0:
                    flag.sprite = spriteFlag0;
                    SetStar(false);
                    SetDots(false);
                    EventManager.TriggerEvent(EventID.SceneWidget.OnFlag, transform.position - new Vector3(0, 0.25f, 0));
                    break;
                case 1:
                    flag.sprite = spriteFlag1;
                    SetStar(true, 1);
                    SetDots(true);
                    break;
                case 2:
                    flag.sprite = spriteFlag2;
                    SetStar(true, 2);
                    SetDots(true);
                    break;
                case 3:
                    flag.sprite = spriteFlag3;
                    SetStar(true, 3);
                    SetDots(true);
                    break;
            }
            // The four flag sprites may differ in size, so the image is resized to the chosen
            // sprite's native size. This happens only in this branch, so locked flags keep their
            // prefab size.
            flag.SetNativeSize();
        }
    }

    void Start()
    {
        SetFlag();
    }

    /// <summary>
    /// Only the flag with idxLevel 1 reacts. OnClickFlag is handed to the tutorial as the action it
    /// runs.
    /// </summary>
    public void Tutorial7()
    {
        if (idxLevel == 1)
        {
            SceneWidget.Instance.tutorials.GetTutorial(7).Show(OnClickFlag, transform.position, new Vector2(120, 100));
        }
    }

    /// <summary>
    /// Same pattern as Tutorial7, but for the flag with idxLevel 2 and tutorial 19.
    /// </summary>
    public void Tutorial19()
    {
        if(idxLevel == 2)
        {
            SceneWidget.Instance.tutorials.GetTutorial(19).Show(OnClickFlag, transform.position, new Vector2(120, 100));
        }
    }

    /// <summary>
    /// Same pattern again, for the flag with idxLevel 3 and tutorial 31.
    /// </summary>
    public void Tutorial31()
    {
        if (idxLevel == 3)
        {
            SceneWidget.Instance.tutorials.GetTutorial(31).Show(OnClickFlag, transform.position, new Vector2(120, 100));
        }
    }

    public void OnClickFlag()
    {
        // Indices above 59 always get the coming soon toast, before the unlock flags are looked
        // at.
        if (idxLevel > 59)
        {
            Utils.ShowToast("Coming soon");
            return;
        }

        // An unlocked stage plays the click sound and passes idxLevel through the OnClickFlag
        // event. A stage locked by stars names its starCondition, and anything else gets the
        // locked toast.
        if (isUnlock)
        {
            SoundManager.Play("ButtonClickSFX");

            EventManager.TriggerEvent(EventID.SceneWidget.OnClickFlag, idxLevel);
        }
        else if (isNotStar)
        {
            Utils.ShowToast("Requirement " + GameStatic.StagePrefs[idxLevel].starCondition + " star to unlock this stage");
        }
        else
        {
            Utils.ShowToast("Stage locked!!!", 480, 50);
        }
    }

    /// <summary>
    /// Shows or hides all three stars, then picks sprites by level. Level 2 gives spriteStar1,
    /// spriteStar1, spriteStar2, and level 3 uses spriteStar1 for all.
    /// </summary>
    private void SetStar(bool isActive, int level = 0)
    {
        star1.gameObject.SetActive(isActive);
        star2.gameObject.SetActive(isActive);
        star3.gameObject.SetActive(isActive);

        if(isActive)
        {
            switch (level)
            {
                case 1:
                    // For the first nine flags (idxLevel below 9), a level of 1 shows only the
                    // middle star, with spriteStar1. From index 9 on, all three stay shown and
                    // only the first uses spriteStar1.
                    if (idxLevel < 9)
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
                    star3.sprite = spriteStar2;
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
