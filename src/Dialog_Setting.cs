/*
 * Slides a settings panel in when enabled and out when closed, and shows music and sound toggles
 * whose mute icons mirror SoundManager's IsMusic and IsSound flags. A click sets the matching
 * volume to 1 or 0 through SoundManager and flips the icon immediately.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_Setting : MonoBehaviour
{
    [SerializeField] private Image panel;
    [SerializeField] private Transform root;
    [SerializeField] private Vector2 end;
    [SerializeField] private Color color;
    [SerializeField] private GameObject mute_music;
    [SerializeField] private GameObject mute_sound;

    /// <summary>
    /// SetUpdate(true) runs the slides and fades on unscaled time, so they still play while
    /// Time.timeScale is 0.
    /// </summary>
    void OpenDialog()
    {
        // The stored end y is kept and its x follows the camera; after a close, root sits at the
        // origin, so later opens slide to y 0.
        end = new Vector2(Camera.main.transform.position.x, end.y);

        root.position = new Vector2(end.x, root.position.y);
        root.gameObject.SetActive(true);
        panel.color = color;

        root.DOMove(end, 0.5f).From().SetEase(Ease.InOutBack).SetUpdate(true).OnComplete(() => {
            panel.DOFade(0.5f, 0.5f).SetUpdate(true);
        });
    }

    void CloseDialog()
    {
        // Slides root out, hides it and resets it to the origin, then fades the panel and
        // deactivates the dialog.
        root.DOMove(end, 0.5f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() => {
            root.gameObject.SetActive(false);
            root.position = Vector2.zero;
            panel.DOFade(0, 0.5f).SetUpdate(true).OnComplete(() => {
                gameObject.SetActive(false);
            });
        });
    }

    void OnEnable()
    {
        OpenDialog();
        // Each mute icon is shown when its flag is off and hidden when it is on.
        if (!SoundManager.IsMusic)
        {
            mute_music.SetActive(true);
        }
        else
        {
            mute_music.SetActive(false);
        }

        if (!SoundManager.IsSound)
        {
            mute_sound.SetActive(true);
        }
        else
        {
            mute_sound.SetActive(false);
        }
    }

    public void OnClickClose()
    {
        SoundManager.Play("ButtonClickSFX");
        CloseDialog();
    }

    public void OnClickMusic()
    {
        SoundManager.Play("ButtonClickSFX2");
        // Toggles against the current flag and sets the icon to the new state without rereading
        // the flag.
        if (!SoundManager.IsMusic)
        {
            SoundManager.SetPlayerPrefsMusicVolume(1);
            mute_music.SetActive(false);
        }
        else
        {
            SoundManager.SetPlayerPrefsMusicVolume(0);
            mute_music.SetActive(true);
        }
    }

    public void OnClickSound()
    {
        SoundManager.Play("ButtonClickSFX2");
        // Same toggle as the music one, applied to the sound-effects volume.
        if (!SoundManager.IsSound)
        {
            SoundManager.SetPlayerPrefsSFXVolume(1);
            mute_sound.SetActive(false);
        }
        else
        {
            SoundManager.SetPlayerPrefsSFXVolume(0);
            mute_sound.SetActive(true);
        }
    }
}
