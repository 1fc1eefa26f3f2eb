/// <summary>
/// Holds one player record entirely as strings, so numeric-looking values such as power or energy
/// must be parsed by their readers; the attribute lets Unity serialize it.
/// </summary>
[System.Serializable]
public class PlayerInfomation
{
    public string id;
    public string rank;
    public string idUser;
    public string name;
    public string avatar;
    public string country;
    public string power;
    public string infoPlayer;
    public string teamFormation;
    public string pvpHistory;
    public string rankReward;
    public string isReward;
    public string timeZone;
    public string competitor;
    public string energy;
    public string isBoss;
    public string isBlock;
    public string version;
}
