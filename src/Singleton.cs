/*
 * Keeps the first instance of T that runs Awake across scene loads, and destroys the whole
 * GameObject of any later copy.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
{
    public static T Instance;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        
        Instance = GetComponent<T>();
        DontDestroyOnLoad(gameObject);
    }
}
