using UnityEngine;
// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class ResourceManager
{
    private static ResourceManager _instance;
    public static ResourceManager Instance => _instance ?? (_instance = new ResourceManager());
    public GameObject LoadResource(string path) => Resources.Load<GameObject>(path);
}
