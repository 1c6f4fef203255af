using UnityEngine;

/// <summary>
/// Base of the scene's managers: Instance is the scene's active T, found once and kept until it is
/// destroyed; null when the scene has none.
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
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
