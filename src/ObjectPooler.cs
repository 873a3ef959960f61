using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of the battle, holding clones of pooledObject as children of this object. A clone is
/// free while it is inactive: callers place it and SetActive(true) it, and it deactivates itself
/// when done.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public GameObject pooledObject;
    List<GameObject> pooledObjects = new List<GameObject>();
    Transform shelf;

    /// <summary>
    /// Returns the first inactive clone, or a new one when every clone is in use.
    /// </summary>
    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeSelf)
            {
                return pooledObjects[i];
            }
        }
        // The clone is made under an inactive shelf, so it gets no Awake or OnEnable before the
        // caller has placed it and activates it; it is inactive itself before it joins the pool.
        if (shelf == null)
        {
            shelf = new GameObject("shelf").transform;
            shelf.SetParent(transform);
            shelf.gameObject.SetActive(false);
        }
        GameObject obj = Instantiate(pooledObject, shelf);
        obj.SetActive(false);
        obj.transform.SetParent(transform);
        pooledObjects.Add(obj);
        return obj;
    }
}
