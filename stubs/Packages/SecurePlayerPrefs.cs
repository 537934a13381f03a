// Stand-in for the SecurePlayerPrefs package (PlayerPrefs kept encrypted): keeps the values through the
// PlayerPrefs stand-in, unencrypted.
namespace SecurePlayerPrefs
{
    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue) => UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => UnityEngine.PlayerPrefs.SetInt(key, value);
        public static float GetFloat(string key, float defaultValue) => UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetFloat(string key, float value) => UnityEngine.PlayerPrefs.SetFloat(key, value);
    }
}
