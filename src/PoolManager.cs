using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Released by the view itself, back to the pool.
/// </summary>
public interface IPoolRelease
{
    void ReleaseObject();
}

/// <summary>
/// Keeps instances of prefabs for reuse: spawned ones are handed out active, released ones wait
/// inactive under root.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    public Transform root;

    readonly Dictionary<GameObject, Stack<GameObject>> free = new Dictionary<GameObject, Stack<GameObject>>();
    readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    void Awake()
    {
        root = transform;
    }

    /// <summary>
    /// Makes sure count instances of the prefab wait in the pool.
    /// </summary>
    public static void WarmPool(GameObject prefab, int count)
    {
        Stack<GameObject> waiting = Instance.Free(prefab);
        while (waiting.Count < count)
        {
            GameObject go = Instance.Make(prefab);
            go.SetActive(false);
            waiting.Push(go);
        }
    }

    public static GameObject SpawnObject(GameObject prefab)
    {
        Stack<GameObject> waiting = Instance.Free(prefab);
        GameObject go = null;
        // One destroyed with the view it was released from is dropped.
        while (go == null && waiting.Count > 0)
        {
            go = waiting.Pop();
        }
        if (go == null)
        {
            go = Instance.Make(prefab);
        }
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Puts a spawned object back in the pool; one the pool did not make is destroyed.
    /// </summary>
    public static void ReleaseObject(GameObject go)
    {
        GameObject prefab;
        if (!Instance.prefabOf.TryGetValue(go, out prefab))
        {
            Destroy(go);
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(Instance.root, false);
        Stack<GameObject> waiting = Instance.Free(prefab);
        if (!waiting.Contains(go))
        {
            waiting.Push(go);
        }
    }

    Stack<GameObject> Free(GameObject prefab)
    {
        Stack<GameObject> waiting;
        if (!free.TryGetValue(prefab, out waiting))
        {
            waiting = new Stack<GameObject>();
            free[prefab] = waiting;
        }
        return waiting;
    }

    GameObject Make(GameObject prefab)
    {
        GameObject go = Instantiate(prefab, root, false);
        go.name = prefab.name;
        prefabOf[go] = prefab;
        return go;
    }
}
