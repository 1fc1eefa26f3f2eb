/*
 * Fills one PVP opponent entry from a PlayerInfomation record and downloads its avatar in a
 * coroutine. A click hands the stored record to Dialog_PVP while PVP energy remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InforPlayerPVP : MonoBehaviour
{
    public Image _avatar;
	public Text _txtName;
    public Text _txtRank;
    public TextMeshProUGUI _txtLevel;

    public PlayerInfomation _playerPVPInfo;
    public Dialog_PVP _dialogPVP;

    public void SettingInfoPlayer(PlayerInfomation _playerPVPInfo)
    {
        // The parameter shadows the field, so this. is needed to keep the record for
        // ClickChoiceOpponent.
        this._playerPVPInfo = _playerPVPInfo;
        _txtName.text = _playerPVPInfo.name;
        _txtRank.text = _playerPVPInfo.rank;

        if(_txtLevel != null && _playerPVPInfo.power != null)
            _txtLevel.text = "Power: <color=green>" + _playerPVPInfo.power + "</color>";
        
        string _url = _playerPVPInfo.avatar;
        if(_url.Contains("graph") && !_url.Contains("https")) 
            _url = "https://" + _playerPVPInfo.avatar;
        // Starting the coroutine by name also lets it be stopped by the name SetAvatar.
        StartCoroutine("SetAvatar", _url);
    }

    IEnumerator SetAvatar(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // Uses the whole downloaded texture, and pivot (0, 0) anchors the sprite at its
        // bottom-left corner.
        _avatar.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
    }

    public void ClickChoiceOpponent()
    {
        // With zero energy nothing is shown and only a debug message is logged.
        if(GameStatic.PVPEnergy > 0)
        {
            _dialogPVP.ShowOpponentInfo(_playerPVPInfo);
        }else{
            Debug.Log("Thong bao het nang luong roi");
        }
    }
}
