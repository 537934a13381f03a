using UnityEngine;
using AppodealAds.Unity.Api;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using System.Collections.Generic;
using UnityEngine.Analytics;
using ProfilePrefs;
using GraphicEffects;

public class MainManager : SingletonGameObject<MainManager>
{
	[SerializeField] private GameState m_startState = GameState.StartScreen;
	[SerializeField] private GameObject m_tutorialStartScreen;
	[SerializeField] private string m_mainSceneName = "Test";
	[SerializeField] private string m_mainMenuSceneName = "MainMenu";
	[SerializeField] private StartScreen m_resultScreen;
	[SerializeField] private ScoresPanel m_scoresPanel;
	[SerializeField] private RunnerLoockCam m_runnerLoockCam;
	[SerializeField] private TriggerDetecter m_enterTrigger;
	[SerializeField] private TriggerDetecter m_exitTrigger;
	[SerializeField] private GameObject m_cancelTutorial;
	[SerializeField] public ChickenPanel m_chickenPanel;
	[SerializeField] public GameObject m_tutorialButton;
	[SerializeField] public GameObject m_exitScreen;

	public string m_sharingTitle = "Boom Hens";
	public string m_sharingText = "In Boom Hens my best scores is {0}\r\nBeat me if you can! {1}";
	public string m_sharingExtraText = "In Boom Hens my best scores is {0}\r\nBeat me if you can! {1}";

	private GameState m_gameState;
	private string m_curChickenTexture;
	private float m_gameStateSwitchTime;

	private bool m_waitFirstDead = true;

	public TutorialAnimation TutorialAnimation { get; private set; }
	public StartScreen StartScreen { get { return m_resultScreen; } }
	public ChickenPanel ChickenPanel { get { return m_chickenPanel; } }
	public int TutorialButtonCounter
	{ 
		get { return SingletonGameObject<Profile>.Instance.Settings.TutorialButtonCounter; }
		set
		{
			SingletonGameObject<Profile>.Instance.Settings.TutorialButtonCounter = Mathf.Clamp(value, 0, 2); 
			if (value >= 2)
				m_tutorialButton.SetActive(true);
		}
	}

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	public static void InitOnLoad()
	{
		InitInstance();
	}

	protected override void Init()
	{
		base.Init ();
		SingletonGameObject<Profile>.InitInstance ();
		SingletonGameObject<LevelGenerator>.InitInstance ();
		SingletonGameObject<EffectManager>.InitInstance ();
		m_chickenPanel.Init ();
		GameState = m_startState;

		Appodeal.initialize("YOUR_APPODEAL_APP_KEY", 129);

		ActivateSocial();
	}

	protected override void DeInit()
	{
		GameState = GameState.MainMenu;

		SingletonGameObject<LevelGenerator>.FreeInstance ();
		SingletonGameObject<EffectManager>.FreeInstance ();
		SingletonGameObject<Profile>.FreeInstance ();
		base.DeInit ();
	}
	
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (m_exitScreen.activeSelf)
				m_exitScreen.SetActive (false);
			else 
			{
				if (GameState == GameState.Loading)
					return;

				if (GameState == GameState.Game && !m_scoresPanel.IsPause && !m_scoresPanel.IsResurectionScreen)
					PauseGame(true);

				m_exitScreen.SetActive (true);
			}
		}
	}
	
	public void ExitGame()
	{
		Application.Quit ();
	}

	public void ShowResultScreen()
	{
		Time.timeScale = 0;

		m_resultScreen.Show (m_scoresPanel.Scores);
	}
	
	public void RestartLevel()
	{
		if (m_scoresPanel.gameObject.activeSelf && !m_scoresPanel.IsPause)
		{
			m_scoresPanel.HideResurectionScreen ();
			OnDeadEnd ();

			if (SingletonGameObject<Profile>.Instance.Statistic.BannerShowedCount % 3 == 0)
				Appodeal.show(1);

			SingletonGameObject<Profile>.Instance.Statistic.BannerShowedCount++;
		}
		else
		{
			m_resultScreen.Hide ();
			Time.timeScale = 1;

			SingletonGameObject<LoadingScreen>.Instance.EventSceneLoaded += OnSceneLoaded;
			GameState = GameState.Loading;
			SingletonGameObject<LoadingScreen>.Instance.LoadScene (m_mainSceneName, true);
		}
	}

	private void OnSceneLoaded (string sceneName)
	{
		SingletonGameObject<LoadingScreen>.Instance.EventSceneLoaded -= OnSceneLoaded;
		if (sceneName == m_mainMenuSceneName)
			GameState = GameState.MainMenu;
		else if (sceneName == m_mainSceneName)
			GameState = GameState.Game;
		else
			GameState = GameState.Game;
	}

	public void RunnerDead(GameObject runnerObj)
	{
		Runner runner = runnerObj.GetComponent<Runner> ();
		runner.OnDead (OnDeadEnd);
	}

	private void OnDeadEnd()
	{
		if (m_waitFirstDead) 
		{
			m_waitFirstDead = false;
			m_scoresPanel.ShowResurectionScreen ();
		}
		else
		{
			m_scoresPanel.StopCalc ();
			ShowResultScreen ();
		}
	}

	public void LoadMainMenu()
	{
		SingletonGameObject<LoadingScreen>.Instance.EventSceneLoaded += OnSceneLoaded;
		GameState = GameState.Loading;
		SingletonGameObject<LoadingScreen>.Instance.LoadScene (m_mainMenuSceneName, false);
	}

	public void ContinueTutorial()
	{
		if (SingletonGameObject<Profile>.Instance.Settings.TutorialViews < 3)
			GameState = GameState.Tutorial;
		else
			GameState = GameState.Game;
	}

	public void PauseGame(bool isPause)
	{
		m_scoresPanel.PauseGame (isPause, true);
		Time.timeScale = isPause ? 0 : 1;
	}

	public void AddEggs(Egg egg)
	{
		m_resultScreen.AddEggs (egg.EggsCount);
		m_scoresPanel.UpdateEggsCount ();
	}

	public GameState GameState
	{ 
		get { return m_gameState; }
		set 
		{
			if (m_gameState == value)
				return;

			var runner = GameObject.FindObjectOfType<Runner>();

			switch (m_gameState)
			{
			case GameState.StartScreen:
				runner.SetTutorialMode(false);
				m_tutorialStartScreen.SetActive (false);
				if (value != GameState.Tutorial)
					SingletonGameObject<LevelGenerator>.Instance.DestroyCurrentLevel();
				break;
			case GameState.Tutorial:
				Analytics.CustomEvent("SkipTutorial", new Dictionary<string, object>
				    { { "WatchTime", Time.time - m_gameStateSwitchTime} });
				runner.SetTutorialMode(false);
				runner.gameObject.SetActive(false);
				m_cancelTutorial.SetActive(false);
				Physics.IgnoreLayerCollision(runner.gameObject.layer, LayerMask.NameToLayer("Tutorial"), true);
				SingletonGameObject<LevelGenerator>.Instance.UnSetTriggers(m_enterTrigger, m_exitTrigger);
				SingletonGameObject<LevelGenerator>.Instance.DestroyCurrentLevel();
				m_runnerLoockCam.Reset();
				TutorialAnimation = null;
				break;
			case GameState.Game:
				SingletonGameObject<Profile>.Instance.Statistic.TotalPlayedGames++;
				Analytics.CustomEvent("EndGame", new Dictionary<string, object>
				    { 
						{ "Chicken", SingletonGameObject<Profile>.Instance.Settings.SelectedChicken},
						{ "Eggs", SingletonGameObject<Profile>.Instance.Inventory.Eggs},
						{ "OpenChickens", SingletonGameObject<Profile>.Instance.Inventory.BoughtChickensCount},
						{ "GameTime", Time.time - m_gameStateSwitchTime},
						{ "Resurection", m_scoresPanel.Resurected},
						{ "TotalPlayedGames", SingletonGameObject<Profile>.Instance.Statistic.TotalPlayedGames}
				});

				if (m_scoresPanel.enabled)
					m_scoresPanel.StopCalc ();
				m_scoresPanel.HideResurectionScreen ();
				SingletonGameObject<LevelGenerator>.Instance.UnSetTriggers(m_enterTrigger, m_exitTrigger);
				SingletonGameObject<LevelGenerator>.Instance.DestroyCurrentLevel();
				m_runnerLoockCam.Reset();
				SingletonGameObject<Profile>.Instance.Save ();
				break;
			case GameState.MainMenu:
				break;
			case GameState.Loading:
				break;
			}

			if (value != GameState.Game && value != GameState.Tutorial)
			{
				SingletonGameObject<EffectManager>.Instance.CollectAllEffects();
			}

			m_gameState = value;
			m_gameStateSwitchTime = Time.time;

			switch (m_gameState)
			{
			case GameState.StartScreen:
				runner.SetTutorialMode(true);
				m_tutorialStartScreen.SetActive (true);
				SingletonGameObject<LevelGenerator>.Instance.StartGenerateTutorial();
				break;
			case GameState.Tutorial:
				TutorialAnimation = FindObjectOfType<TutorialAnimation>();
				Physics.IgnoreLayerCollision(runner.gameObject.layer, LayerMask.NameToLayer("Tutorial"), false);
				runner.SetTutorialMode(true);
				runner.SetCanRun();
				SingletonGameObject<LevelGenerator>.Instance.SetTriggers(m_enterTrigger, m_exitTrigger);
				m_runnerLoockCam.Target = runner.transform;
				m_cancelTutorial.SetActive(true);
				SingletonGameObject<Profile>.Instance.Settings.TutorialViews++;
				break;
			case GameState.Game:
				PauseGame (false);
				runner.SetCanRun();
				Analytics.CustomEvent("StartGame", new Dictionary<string, object>
				    { 
						{ "Chicken", SingletonGameObject<Profile>.Instance.Settings.SelectedChicken},
						{ "Eggs", SingletonGameObject<Profile>.Instance.Inventory.Eggs},
						{ "OpenChickens", SingletonGameObject<Profile>.Instance.Inventory.BoughtChickensCount}
				});
				m_waitFirstDead = true;
				if (!string.IsNullOrEmpty(m_curChickenTexture))
					runner.SetTexture(Resources.Load<Texture>(m_curChickenTexture));
				runner.SetCanRun();
				StartScreen.UpdateEggs ();
				SingletonGameObject<LevelGenerator>.Instance.StartGenerate();
				SingletonGameObject<LevelGenerator>.Instance.SetTriggers(m_enterTrigger, m_exitTrigger);
				m_runnerLoockCam.Target = runner.transform;
				m_scoresPanel.StartCalc (runner);
				m_scoresPanel.gameObject.SetActive (true);
				break;
			case GameState.MainMenu:
				break;
			case GameState.Loading:
				break;
			}
		}
	}

	public void SetChickenTexturePath(string texturePath)
	{
		m_curChickenTexture = texturePath;
	}

	private void ActivateSocial()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.RequireGooglePlus()
			.Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.SetDefaultLeaderboardForUI("YOUR_LEADERBOARD_ID");
		Social.localUser.Authenticate((bool success) => { return; });
	}

	public void ShowLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}

	public void Sharing()
	{
		string sharingMessage = string.Format(m_sharingText, (int)SingletonGameObject<Profile>.Instance.Statistic.BestScores, GetAppstorePage());
		string sharingExtraMessage = string.Format(m_sharingExtraText, (int)SingletonGameObject<Profile>.Instance.Statistic.BestScores, GetAppstorePage());

		SharingManager.ShareText(m_sharingTitle, sharingMessage, sharingExtraMessage);
	}

	public void OpenAppstorePage()
	{
		Application.OpenURL(GetAppstorePage());
	}

	private string GetAppstorePage()
	{
		string stringToEdit = "";
		#if UNITY_ANDROID && !UNITY_EDITOR
		stringToEdit = "https://play.google.com/store/apps/details?id=com.tordevan.boomhens";
		#elif UNITY_IPHONE && !UNITY_EDITOR
		stringToEdit = "https://play.google.com/store/apps/details?id=com.tordevan.boomhens";
		#else
		stringToEdit = "https://play.google.com/store/apps/details?id=com.tordevan.boomhens";
		#endif
		
		return stringToEdit;
	}
}
