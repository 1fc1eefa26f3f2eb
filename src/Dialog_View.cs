using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward popup (prefab "ui/Dialog_View"): one entry per reward under content, a copy of the
/// reward's object above an "x" amount text made from txtAmount. Null rewards are skipped.
/// </summary>
public class Dialog_View : MonoBehaviour
{
    [SerializeField] private Transform content;
    [SerializeField] private GameObject txtAmount;

    public void InitReward(GameStruct.CardRerward reward)
    {
        InitReward(new[] { reward });
    }

    public void InitReward(GameStruct.CardRerward[] rewards)
    {
        foreach (GameStruct.CardRerward reward in rewards)
        {
            if (reward == null)
            {
                continue;
            }
            GameObject item = Instantiate(reward.gameObject);
            item.transform.SetParent(content, false);
            item.SetActive(true);

            GameObject amount = Instantiate(txtAmount);
            amount.transform.SetParent(item.transform, false);
            amount.GetComponent<Text>().text = "x" + reward.num;
            amount.SetActive(true);
        }
    }

    public void OnClickClose()
    {
        SoundManager.Play("ButtonClickSFX");
        Destroy(gameObject);
    }
}
