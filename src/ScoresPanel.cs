/*
 * Shows the distance score and egg count during a run, along with the pause and resurrection
 * overlays. `StartCalc` has to come first: it stores the runner and the starting x, and then
 * enables the component so that `Update` can read them. Resurrecting with eggs or with a video
 * brings the runner back and records the reason in `Resurected`. If neither way is still
 * available, the level restarts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Для отображения счета(пррейдеными метрами)
/// </summary>
public class ScoresPanel : MonoBehaviour 
{
    public enum ResurectionReason
    {
        None,
        Eggs,
        Video
    }

    /// <summary>
    /// Где отслеживать расстояние пройденное игроком
    /// </summary>
    private Runner Runner { get; set; }

    /// <summary>
    /// На сколько меньше отображаем от настоящего пройденного пути
    /// </summary>
    [SerializeField]
    private float m_scoreMultiplier = 0.3f;

    /// <summary>
    /// Отображение Здесь пройденного кол-ва метров
    /// </summary>
    [SerializeField]
    private Text m_runnerLength;

    [SerializeField]
    private Text m_curEggs;

    /// <summary>
    /// С какой позиции метры отсчитываются
    /// </summary>
    private float m_startPosX = -1;

    [SerializeField]
    private GameObject m_pauseScreen;
    [SerializeField]
    private GameObject m_pauseButton;
    [SerializeField]
    private GameObject m_pauseContinueButton;

    [SerializeField]
    private GameObject m_resurectionButtons;

    [SerializeField]
    private Button m_resurectForEggs;
    [SerializeField]
    private Button m_resurectForVideo;

    [SerializeField]
    private Text m_resurectForEggsText;

    [SerializeField]
    private int m_resurectForEggsCount = 200;

    /// <summary>
    /// Reset to None each time the resurrection screen opens; set to Eggs or Video only after a
    /// resurrection succeeds.
    /// </summary>
    public ResurectionReason Resurected { get; private set; }

    /// <summary>
    /// Необходимая функция для старта отображения счетчика.
    /// Передаем из главного игрового мена, что бы правильно сориентироваться
    /// </summary>
    /// <param name="runner"></param> из ГИМ
    public void StartCalc(Runner runner)
    {
        Runner = runner;
        m_startPosX = runner.transform.position.x;

        // Adds the digit glyphs to the font textures ahead of time, so the first score and egg
        // updates do not rebuild them.
        m_curEggs.font.RequestCharactersInTexture("0123456789");
        m_runnerLength.font.RequestCharactersInTexture("0123456789");

        UpdateEggsCount();

        this.enabled = true;
    }

    public void StopCalc()
    {
        // Leaves pause mode before hiding the panel; the continue flag has no effect when
        // unpausing.
        if (m_pauseScreen.activeSelf)
        {
            PauseGame(false, true);
        }

        m_startPosX = Runner.transform.position.x;
        this.enabled = false;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Distance along x times the multiplier. Example: 100 units with the default 0.3 gives 30,
        // and casting to int drops any fraction.
        Scores = (Runner.transform.position.x - m_startPosX) * m_scoreMultiplier;
        int length = (int)Scores;
        m_runnerLength.text = length.ToString();
    }

    /// <summary>
    /// Фиксированное число очков
    /// </summary>
    public float Scores { get; private set; }

    public void UpdateEggsCount()
    {
        m_curEggs.text = SingletonGameObject<ProfilePrefs.Profile>.Instance.Inventory.Eggs.ToString();
    }

    public void PauseGame(bool isPause, bool withContinueButton = true)
    {
        m_pauseScreen.SetActive(isPause);
        m_pauseButton.SetActive(isPause == false);
        // The continue button appears only when paused and asked for, so the resurrection screen
        // can pause without it.
        m_pauseContinueButton.SetActive(isPause && withContinueButton);
    }

    public void ShowResurectionScreen()
    {
        Resurected = ResurectionReason.None;
        PauseGame(true, false);
        m_resurectForEggsText.text = m_resurectForEggsCount.ToString();
        // The egg option can be clicked only if the profile has at least the configured price in
        // eggs.
        m_resurectForEggs.interactable = SingletonGameObject<ProfilePrefs.Profile>.Instance.Inventory.Eggs >= m_resurectForEggsCount;
        m_resurectForVideo.interactable = true;
        m_resurectionButtons.SetActive(true);
    }

    public bool IsResurectionScreen
    {
        get
        {
            return m_resurectionButtons.activeSelf;
        }
    }

    public bool IsPause
    {
        get
        {
            // Reads the continue button rather than the pause screen, so the resurrection screen
            // does not count as a pause.
            return m_pauseContinueButton.activeSelf;
        }
    }

    public void HideResurectionScreen()
    {
        m_resurectionButtons.SetActive(false);
        PauseGame(false);
    }
   
    public void BuyForEgg(int eggsCount)
    {
        Resurected = ResurectionReason.Eggs;
        // Deducts the configured resurrection price from the stored egg count.
        SingletonGameObject<ProfilePrefs.Profile>.Instance.Inventory.Eggs -= m_resurectForEggsCount;    //Убираем яйца
        UpdateEggsCount();
        var runner = GameObject.FindObjectOfType<Runner>();
        runner.Resurect();
        HideResurectionScreen();
    }

    public void WatchVideo()
    {
        // When the ad call returns false, the video option is switched off instead of
        // resurrecting.
        if (AppodealAds.Unity.Api.Appodeal.show(128) == false)
        {
            m_resurectForVideo.interactable = false;
            // If both options are now unavailable, the player cannot continue and the level
            // restarts.
            if (m_resurectForVideo.interactable == false && m_resurectForEggs.interactable == false)
            {
                SingletonGameObject<MainManager>.Instance.RestartLevel();
            }
        }
        else
        {
            // The runner is resurrected as soon as the call returns true.
            Resurected = ResurectionReason.Video;
            var runner = GameObject.FindObjectOfType<Runner>();
            runner.Resurect();
            HideResurectionScreen();
        }
    }
}
