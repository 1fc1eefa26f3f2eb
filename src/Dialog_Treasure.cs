using UnityEngine;

/// <summary>
/// The treasure dialog the map's treasure button opens. Its tutorials (15 and 26) point at its
/// close button; tapping it closes the dialog and the map points at the next button to use,
/// Heroes (16) or Skill (27).
/// </summary>
public class Dialog_Treasure : MonoBehaviour
{
    [SerializeField] private Transform btnClose;

    public void Tutorial15()
    {
        SceneWidget.Instance.tutorials.GetTutorial(15).Show(CloseToHeroes, btnClose.position, new Vector2(110f, 100f));
    }

    public void Tutorial26()
    {
        SceneWidget.Instance.tutorials.GetTutorial(26).Show(CloseToSkills, btnClose.position, new Vector2(110f, 100f));
    }

    public void OnClickClose()
    {
        SoundManager.Play("ButtonClickSFX");
        gameObject.SetActive(false);
    }

    private void CloseToHeroes()
    {
        OnClickClose();
        SceneWidget.Instance.ShowTutorial16();
    }

    private void CloseToSkills()
    {
        OnClickClose();
        SceneWidget.Instance.ShowTutorial27();
    }
}
