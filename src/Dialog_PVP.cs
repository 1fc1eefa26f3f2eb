using UnityEngine;

/// <summary>
/// The PVP dialog. Choosing an opponent's card shows that player's details on opponentInfo.
/// </summary>
public class Dialog_PVP : MonoBehaviour
{
    [SerializeField] private InforPlayerPVP opponentInfo;

    public void ShowOpponentInfo(PlayerInfomation info)
    {
        opponentInfo.gameObject.SetActive(true);
        opponentInfo.SettingInfoPlayer(info);
    }
}
