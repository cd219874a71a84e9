/*
 * Generic base that keeps one component of type T alive across scene loads and gives global access
 * to it. Instance returns the cached object, otherwise finds one in the scene, otherwise creates
 * one on a hidden GameObject. Awake registers the first copy and destroys the GameObject of any
 * later duplicate.
 */
using UnityEngine;

public class PersistentSingleton<T> : MonoBehaviour where T : Component
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();

                if (_instance == null)
                {
                    var singletonObject = new GameObject();
                    singletonObject.hideFlags = HideFlags.HideAndDontSave;
                    _instance = singletonObject.AddComponent<T>();
                }
            }

            return _instance;
        }
    }

    public virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (_instance == null)
            _instance = this as T;

        else if (_instance != this)
            Destroy(gameObject);
    }
}
