/*
 * Shows a short-lived message: Initialize sizes the panel and sets the text, then a coroutine
 * fades the toast in, holds it and fades it out before destroying its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class Toast : MonoBehaviour
{
    [SerializeField] private RectTransform canvas = null;
    [SerializeField] private Image imgBG = null;
    [SerializeField] private Text txtMessage = null;

	private void Start()
	{
        // Starts fully transparent so nothing flashes before the fade-in.
        imgBG.color = new Color(0f, 0f, 0f, 0f);
        txtMessage.color = new Color(1f, 1f, 1f, 0f);
	}

	public void Initialize(string message, int sizeX = 800, int sizeY = 50)
    {
        // Each Initialize call moves the toast up one world unit.
        transform.position = transform.position + Vector3.up;
        canvas.sizeDelta = new Vector2(sizeX, sizeY);
        SetStringToText(message);
        StartCoroutine(AnimateCrossfade());
    }

    private void SetStringToText(string str)
    {
        txtMessage.text = str;
    }

    private IEnumerator AnimateCrossfade()
    {
        DOTween.To(x => {
                imgBG.color = new Color(0f, 0f, 0f, x);
                txtMessage.color = new Color(1f, 1f, 1f, x);
            }, 0, 1, 1f
        );

        // 1.2 seconds covers the 1-second fade-in plus 0.2 seconds at full opacity.
        yield return new WaitForSeconds(1.2f);

        DOTween.To(x =>
        {
            imgBG.color = new Color(0f, 0f, 0f, x);
            txtMessage.color = new Color(1f, 1f, 1f, x);
        }, 1, 0, 1f
    ).OnComplete(() => Destroy(gameObject));
    }
}
