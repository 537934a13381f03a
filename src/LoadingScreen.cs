/*
 * Singleton that loads a scene by way of an empty scene. It can show a canvas with a progress
 * slider and a background sprite chosen by scene name. LoadScene prepares the UI and starts the
 * coroutine, and OnLevelWasLoaded raises EventSceneLoaded with the scene name and hides the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class LoadingScreen : SingletonGameObject<LoadingScreen>
{
    public event Action<string> EventSceneLoaded;

    [SerializeField]
    private Canvas m_canvas;
    [SerializeField]
    private Slider m_slider;
    [SerializeField]
    private Image m_backgroundUI;
    [SerializeField]
    private Sprite m_defaultBackground;

    private string m_sceneName;
    private string m_emptyScene = "Empty";

    private bool m_waitOnLevelWasLoaded;

    private bool m_useUi = true;

    protected override void Init()
    {
        base.Init();

        m_backgroundUI.gameObject.SetActive(false);

        // Keeps this object alive through both scene loads that LoadSceneAsync performs.
        DontDestroyOnLoad(this);
    }

    public void LoadScene(string sceneName, bool useUi = true)
    {
        m_useUi = useUi;
        m_canvas.enabled = m_useUi;

        if (m_slider != null)
        {
            m_slider.value = 0;
        }

        // The object must be active before StartCoroutine, since Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);

        m_sceneName = sceneName;

        m_backgroundUI.gameObject.SetActive(useUi);

        if (m_useUi)
        {
            // A sprite named after the scene in this Resources folder is used if present;
            // otherwise the default background is used.
            Sprite backgroundSprite = Resources.Load<Sprite>("Textures/Sprites/LoadingScreen/" + m_sceneName);
            if (backgroundSprite != null)
            {
                m_backgroundUI.sprite = backgroundSprite;
            }
            else
            {
                m_backgroundUI.sprite = m_defaultBackground;
            }
        }

        StartCoroutine(LoadSceneAsync());
    }

    private IEnumerator LoadSceneAsync()
    {
        m_waitOnLevelWasLoaded = false;

        yield return 0;
        AsyncOperation async = SceneManager.LoadSceneAsync(m_emptyScene);
        yield return async;
        yield return 0;

        async = SceneManager.LoadSceneAsync(m_sceneName);
        // With activation held back, Unity stops progress at 0.9, so the loop exits there and the
        // slider is set to its final value.
        async.allowSceneActivation = false;

        while (!async.isDone && async.progress < 0.9f)
        {
            if (m_useUi && m_slider != null)
            {
                m_slider.value = async.progress;
            }

            yield return async.progress;
        }

        if (m_useUi && m_slider != null)
        {
            m_slider.value = 100;
        }

        yield return 100;

        // Set just before activation, so OnLevelWasLoaded ignores the earlier load of the empty
        // scene and reacts only to the target scene.
        m_waitOnLevelWasLoaded = true;
        async.allowSceneActivation = true;
    }

    void OnLevelWasLoaded(int level)
    {
        if (!m_waitOnLevelWasLoaded)
        {
            return;
        }

        EventSceneLoaded.SafeInvoke(m_sceneName);

        gameObject.SetActive(false);
        m_waitOnLevelWasLoaded = false;
    }
}
