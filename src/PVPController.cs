using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a PVP match: puts each side's units in GameManager's PVP lists, keeps both teams' health
/// pools and ends the match with a win or a loss. isStart is true from Start until the match ends.
/// </summary>
public class PVPController : MonoBehaviour
{
    public static bool isStart;

    [Header("___Teams___")]
    public List<GameObject> teamPlayer = new List<GameObject>();
    public List<GameObject> teamEnemy = new List<GameObject>();

    [Header("___Health___")]
    public float healthPlayer;
    public float healthCurrentPlayer;
    public float healthEnemy;
    public float healthCurrentEnemy;

    [SerializeField] private Image healthBarPlayer;
    [SerializeField] private Image healthBarEnemy;

    [Header("___Match___")]
    [SerializeField] private float timeMatch = 180f;
    [SerializeField] private GameObject winPanel;
    [SerializeField] private GameObject losePanel;
    private float timeLeft;

    /// <summary>
    /// Runs before any unit's Start, so each unit knows its side and this controller when it adds
    /// its hp to the pools in Initialize / CaclulateHealthPVP.
    /// </summary>
    private void Awake()
    {
        isStart = false;
        GameStatic.isPVPMode = true;
        GameStatic.IsWinOrLose = -1;
        SetSide(teamPlayer, false);
        SetSide(teamEnemy, true);
    }

    private void Start()
    {
        GameManager gameManager = GameManager.Instance;
        AddToList(teamPlayer, gameManager.listPVPPlayer);
        AddToList(teamEnemy, gameManager.listPVPEnemy);
        timeLeft = timeMatch;
        isStart = true;
        EventManager.TriggerEvent(EventID.GameState.START);
    }

    private void Update()
    {
        if (healthBarPlayer != null)
            healthBarPlayer.fillAmount = healthPlayer > 0 ? healthCurrentPlayer / healthPlayer : 0;
        if (healthBarEnemy != null)
            healthBarEnemy.fillAmount = healthEnemy > 0 ? healthCurrentEnemy / healthEnemy : 0;

        if (!isStart)
            return;
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
            CheckEndPVP();
    }

    /// <summary>
    /// The match's state does not outlive its scene, so a later battle starts undecided.
    /// </summary>
    private void OnDestroy()
    {
        isStart = false;
        GameStatic.IsWinOrLose = -1;
    }

    void SetSide(List<GameObject> team, bool isEnemy)
    {
        foreach (GameObject unit in team)
        {
            if (unit == null)
                continue;
            PlayerController hero = unit.GetComponent<PlayerController>();
            if (hero != null)
            {
                hero.isEnemy = isEnemy;
                hero._pvpController = this;
            }
            SoldierController soldier = unit.GetComponent<SoldierController>();
            if (soldier != null)
            {
                soldier.isEnemy = isEnemy;
                soldier._pvpController = this;
            }
        }
    }

    void AddToList(List<GameObject> team, List<GameObject> list)
    {
        foreach (GameObject unit in team)
        {
            if (unit != null && !list.Contains(unit))
                list.Add(unit);
        }
    }

    public void MakeDamageEnemy(float damage)
    {
        healthCurrentEnemy = healthCurrentEnemy > damage ? healthCurrentEnemy - damage : 0;
    }

    public void MakeDamagePlayer(float damage)
    {
        healthCurrentPlayer = healthCurrentPlayer > damage ? healthCurrentPlayer - damage : 0;
    }

    /// <summary>
    /// Called after a death that left both lists with units. An empty pool decides the match; when
    /// the match time is over, the side with the larger share of its pool left wins, a tie loses.
    /// </summary>
    public void CheckEndPVP()
    {
        if (!isStart)
            return;
        if (healthCurrentEnemy <= 0)
        {
            EndMatch(true);
        }
        else if (healthCurrentPlayer <= 0)
        {
            EndMatch(false);
        }
        else if (timeLeft <= 0)
        {
            float sharePlayer = healthPlayer > 0 ? healthCurrentPlayer / healthPlayer : 0;
            float shareEnemy = healthEnemy > 0 ? healthCurrentEnemy / healthEnemy : 0;
            EndMatch(sharePlayer > shareEnemy);
        }
    }

    /// <summary>
    /// Ends the match once: isStart goes false and IsWinOrLose becomes 1 for a win, 0 for a loss,
    /// which stops the heroes (PlayerController.Update) and every unit's targeting.
    /// </summary>
    public void EndMatch(bool isWin)
    {
        if (GameStatic.IsWinOrLose != -1)
            return;
        isStart = false;
        GameStatic.IsWinOrLose = isWin ? 1 : 0;
        if (isWin && winPanel != null)
            winPanel.SetActive(true);
        if (!isWin && losePanel != null)
            losePanel.SetActive(true);
        EventManager.TriggerEvent(EventID.GameState.END, isWin);
    }
}
