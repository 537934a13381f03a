using UnityEngine;

/// <summary>
/// One instance of T for the whole run: the scene's own object of type T when there is one, else a
/// new GameObject. It is kept across scene loads, and a copy of T that a reloaded scene brings along
/// removes itself. The instance is torn down when the application quits.
/// </summary>
public class SingletonGameObject<T> : MonoBehaviour where T : SingletonGameObject<T>
{
    private static T s_instance;

    /// <summary>
    /// Made on first use.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                InitInstance();
            }
            return s_instance;
        }
    }

    public static void InitInstance()
    {
        if (s_instance != null)
        {
            return;
        }

        T instance = FindObjectOfType<T>();
        if (instance == null)
        {
            instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        DontDestroyOnLoad(instance.gameObject);

        // Set before Init, since an Init may reach other singletons that read this one.
        s_instance = instance;
        instance.Init();
    }

    public static void FreeInstance()
    {
        if (s_instance == null)
        {
            return;
        }

        T instance = s_instance;
        instance.DeInit();
        s_instance = null;
        Destroy(instance.gameObject);
    }

    protected virtual void Init()
    {
    }

    protected virtual void DeInit()
    {
    }

    private void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A singleton that frees others in its DeInit (MainManager) was made before them, so it gets
    /// the message first and the ones it frees find no instance left here.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (s_instance == this)
        {
            FreeInstance();
        }
    }
}
