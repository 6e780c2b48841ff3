using UnityEngine;

/// <summary>
/// Base of the scene's managers: Instance finds the scene's object of type T and keeps it until
/// that object is destroyed, so a reloaded scene is found again.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }

            return instance;
        }
    }
}
