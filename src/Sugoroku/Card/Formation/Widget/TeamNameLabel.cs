using UnityEngine;

namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// チーム名ラベル.
/// </summary>
public class TeamNameLabel : MonoBehaviour
{
    /* Use this for initialization */
    void Start()
    {
        CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
        this.SetTeamName(context.MainDeckId);
    }

    /* Update is called once per frame */
    void Update()
    {
    }

    /// <summary>
    /// チーム名を表示
    /// </summary>
    /// <param name="mainDeckId">Main deck identifier.</param>
    public void SetTeamName(sbyte mainDeckId)
    {
        UILabel teamNameLabel = GameObject.Find("Team Panel/Value Label").GetComponent<UILabel>();
        // The label shows the deck number itself, not a stored team name.
        teamNameLabel.text = mainDeckId.ToString();
    }
}
}
