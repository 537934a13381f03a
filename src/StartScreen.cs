using UnityEngine;
using UnityEngine.UI;
using ProfilePrefs;

/// <summary>
/// Result screen: the scores of the last run, the best scores and the eggs in the inventory.
/// </summary>
public class StartScreen : MonoBehaviour
{
    [SerializeField]
    private Text m_scores;
    [SerializeField]
    private Text m_bestScores;
    [SerializeField]
    private Text m_eggs;

    public void Show(float scores)
    {
        Statistic statistic = SingletonGameObject<Profile>.Instance.Statistic;
        // The setter keeps the higher of the two.
        statistic.BestScores = scores;

        m_scores.text = ((int)scores).ToString();
        m_bestScores.text = ((int)statistic.BestScores).ToString();
        UpdateEggs();

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void AddEggs(int eggs)
    {
        SingletonGameObject<Profile>.Instance.Inventory.Eggs += eggs;
        UpdateEggs();
    }

    public void UpdateEggs()
    {
        m_eggs.text = SingletonGameObject<Profile>.Instance.Inventory.Eggs.ToString();
    }
}
