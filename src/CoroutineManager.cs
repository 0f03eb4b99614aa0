/*
 * Gives lazy access to a single CoroutineManager. It reuses one already in the scene, or creates a
 * GameObject to hold a new one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CoroutineManager : MonoBehaviour
{

    private static CoroutineManager _instance = null;
    public static CoroutineManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(CoroutineManager)) as CoroutineManager;
                if (!_instance)
                {
                    GameObject go = new GameObject("CoroutineManager");
                    _instance = go.AddComponent<CoroutineManager>();
                }
            }
            return _instance;
        }
    }

    void OnApplicationQuit()
    {
        // Clears the cached instance when the application quits.
        _instance = null;
    }
}
