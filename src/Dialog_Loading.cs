using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Full-screen loading overlay (prefab "ui/loading"). Going to a scene, it fades in over the
/// current one and then loads the scene, which removes it; the new scene makes its own overlay,
/// already covering, and fades it out.
/// </summary>
public class Dialog_Loading : MonoBehaviour
{
    [SerializeField] private Image panel;
    [SerializeField] private float duration = 0.5f;

    /// <summary>
    /// type 1: about to play in, so it starts clear; type 0: about to play out, so it starts
    /// covering the screen.
    /// </summary>
    public void PrepareLoad(int type)
    {
        Color c = panel.color;
        panel.color = new Color(c.r, c.g, c.b, type == 1 ? 0f : 1f);
    }

    public void DoLoadIn(string sceneName, Action onComplete)
    {
        panel.DOFade(1f, duration).OnComplete(() =>
        {
            SceneManager.LoadScene(sceneName);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    public void DoLoadOut(Action onComplete)
    {
        panel.DOFade(0f, duration).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
            Destroy(gameObject);
        });
    }
}
