/*
 * Shows a soldier icon's cost and lock state. The icon is refreshed on every enable from the
 * SoldierPrefs that Awake loads for summonID.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiIconSoldier : MonoBehaviour {

    public int idx;
    public EnumID.SoldierID summonID;
    public GameObject uiLock;
    public GameObject uiStar;
    public Image imgIcon;
    public Text txtCost;

    [SerializeField]
    private SoldierItemBase soldierBase;
    SoldierPrefs soldierPref;

    void Awake() {
        soldierPref = GameStatic.getSoldierPref((int)summonID);
    }

    void OnEnable() {
        setDetail();
    }

    void setDetail() {
        doUnLock();

        txtCost.text = soldierBase.cost.ToString();
    }

    public void doUnLock() {
        // An Unlock of 1 shows the icon in full colour, and any other value shows the lock and
        // star and greys the icon to 0.4.
        if (soldierPref.Unlock == 1) {
            uiLock.SetActive(false);
            uiStar.SetActive(false);
            imgIcon.color = new Color(1, 1, 1, 1);
        }
        else {
            uiLock.SetActive(true);
            uiStar.SetActive(true);
            imgIcon.color = new Color(0.4f, 0.4f, 0.4f, 1);
        }
    }
}
