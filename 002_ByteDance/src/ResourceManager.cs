using UnityEngine;

/// <summary>
/// Loads the game's prefabs (gun models and icons) from Resources by path; null when the path has
/// no resource, so callers fall back to their "Mauser" one.
/// </summary>
public class ResourceManager
{
    private static ResourceManager _instance;

    public static ResourceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourceManager();
            }
            return _instance;
        }
    }

    public GameObject LoadResource(string path)
    {
        return Resources.Load<GameObject>(path);
    }
}
