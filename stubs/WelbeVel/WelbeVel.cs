// Stand-in for WelbeVel's shared library (WelbeVel.Common, WelbeVel.Rateme): the scene singleton, and plain
// recording stand-ins for the cross-promotion popup and the store-rating prompt.
using UnityEngine;

namespace WelbeVel.Common
{
    public static class Singleton<T> where T : MonoBehaviour
    {
        static T instance;

        // The T in the scene, or a new GameObject carrying one.
        public static T Instance
        {
            get
            {
                if (instance == null) instance = Object.FindObjectOfType<T>();
                if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }

    // Cross-promotion popup (an ad service): records each time it was shown.
    public class MoreGamesManager : MonoBehaviour
    {
        public int shownCount;
        public void Show() { shownCount++; }
    }
}

namespace WelbeVel.Rateme
{
    // Store-rating prompt: each request is counted; the prompt itself is shown once (remembered in PlayerPrefs).
    public class RatemeHandler : MonoBehaviour
    {
        public const string ShownKey = "WelbeVelRatemeShown";
        public int requestCount;
        public int shownCount;

        public void SecureShowNow()
        {
            requestCount++;
            if (PlayerPrefs.GetInt(ShownKey, 0) == 1) return;
            PlayerPrefs.SetInt(ShownKey, 1);
            shownCount++;
        }
    }
}
