/*
 * Enabling this object slides the VIP card in, fades in the backdrop and shows the remaining VIP
 * days, hiding the buy button while days remain. Closing reverses the slide, fades the backdrop
 * out and then deactivates this object, so the next activation replays the opening. A buy click
 * starts a purchase and waits for the BuyVIP event before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Dialog_VipCard : MonoBehaviour
{
    [SerializeField] Image panel;
    [SerializeField] Transform root;
    [SerializeField] Vector2 end;
    [SerializeField] Color color;

    [SerializeField] Text vipExpire;
    [SerializeField] GameObject _btnBuy;

    public SceneWidget _sceneWidget;

    private void OpenDialog()
    {
        // Keeps the configured end.y but takes the camera's x, and root gets the same x, so the
        // slide is purely vertical.
        end = new Vector2(Camera.main.transform.position.x, end.y);
        root.position = new Vector2(end.x, root.position.y);
        root.gameObject.SetActive(true);
        panel.color = color;
        // From() makes root start at end and travel back to the position set above; the backdrop
        // fades to half alpha only after the card lands, and SetUpdate(true) lets that fade run
        // even at zero time scale.
        root.DOMove(end, 0.5f).From().SetEase(Ease.OutBack).OnComplete(() => panel.DOFade(0.5f, 0.5f).SetUpdate(true));

        vipExpire.text = "Your VIP expires in: <color=green>" + GameStatic.vipExpire + " days</color>.";
        // Zero or negative days shows the buy button; 3 days hides it.
        if(GameStatic.vipExpire > 0)
        {
            _btnBuy.SetActive(false);
        }else{
            _btnBuy.SetActive(true);
        }
    }

    private void CloseDialog()
    {
        root.DOMove(end, 0.5f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(
            () => {
                root.gameObject.SetActive(false);
                root.position = Vector2.zero;
                // The object itself is deactivated only after this fade, so OnEnable and
                // OpenDialog run again on the next activation.
                panel.DOFade(0, 0.5f).OnComplete(
                    () => gameObject.SetActive(false)
                );
            });
    }

    private void OnEnable()
    {
        OpenDialog();        
    }

    public void OnClickClose()
    {
        SoundManager.Play("ButtonClickSFX");
        CloseDialog();
    }

    private void CloseDialogVIP(EventParam param)
    {
        _sceneWidget.ReceiveFirstVip();
        _btnBuy.SetActive(false);
        // ToLongDateString formats the date by the current culture, so the stored text depends on
        // device settings.
        PlayerPrefs.SetString("DayVipPurchase", GameStatic.DayVipPurchase.ToLongDateString());
        CloseDialog();
    }

    public void OnClickBuy()
    {
        // Removing before registering keeps repeated buy clicks from stacking several
        // CloseDialogVIP listeners on BuyVIP.
        EventManager.RemoveListener("BuyVIP", CloseDialogVIP);
        SoundManager.Play("ButtonClickSFX");
        EventManager.RegisterListener("BuyVIP", CloseDialogVIP);
        // This call does not close the dialog; CloseDialogVIP runs only when BuyVIP is triggered.
        InappController.Buy("com.mirorex.fontier.vip.card");
    }

}
