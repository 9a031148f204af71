/*
 * Keeps reusable UI objects in three pools, one list per PoolType, behind a lazily created
 * singleton. GetObject reuses a pooled object or instantiates a new one, RemoveObject deactivates
 * an object and returns it to its pool, and DestroyAll destroys whatever is currently pooled.
 * Objects that have been handed out are not tracked, so DestroyAll leaves them alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class GunPool : MonoBehaviour
{

    private static GunPool _instance;
    public static GunPool Instance
    {
        get
        {
            // The first access creates a new GameObject to host the pool and registers the three
            // lists; any PoolType not registered here makes dictionary lookups throw.
            if (_instance == null)
            {
                _instance = new GameObject("GunPool").AddComponent<GunPool>();
                _instance.poolsDictionary.Add(GameType.PoolType.FastBuyButton, _instance.fastButtonPools);
                _instance.poolsDictionary.Add(GameType.PoolType.ShopGunItem, _instance.shopGunItemPools);
                _instance.poolsDictionary.Add(GameType.PoolType.MainGunItem, _instance.mainGunItemPools);
            }

            return _instance;
        }
    }

    private List<GameObject> fastButtonPools = new List<GameObject>();
    private List<GameObject> shopGunItemPools = new List<GameObject>();
    private List<GameObject> mainGunItemPools = new List<GameObject>();

    private Dictionary<GameType.PoolType, List<GameObject>> poolsDictionary = new Dictionary<GameType.PoolType, List<GameObject>>();

    public GameObject GetObject(GameObject prefab, Transform parent, GameType.PoolType type)
    {
        GameObject instance = null;

        // A reused object keeps the parent it already had; prefab and parent are used only when
        // this pool is empty.
        if (poolsDictionary[type].Count == 0)
            instance = Instantiate(prefab, parent);
        else
        {
            instance = poolsDictionary[type][0];
            instance.SetActive(true);
            // Removing it from the list keeps the same object from being handed out twice.
            poolsDictionary[type].Remove(instance);
        }

        return instance;
    }

    public void RemoveObject(GameObject obj, GameType.PoolType type)
    {
        obj.SetActive(false);
        // Nothing checks whether the object is already pooled, so returning it twice puts it in
        // the list twice.
        poolsDictionary[type].Add(obj);
    }

    public void DestroyAll()
    {
        foreach (var item in fastButtonPools)
        {
            Destroy(item);
        }
        // Clearing keeps the same list instances, so the dictionary still points at them.
        fastButtonPools.Clear();

        foreach (var item in shopGunItemPools)
        {
            Destroy(item);
        }
        shopGunItemPools.Clear();

        foreach (var item in mainGunItemPools)
        {
            Destroy(item);
        }
        mainGunItemPools.Clear();
    }
}
