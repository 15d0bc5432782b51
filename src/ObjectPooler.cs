/*
 * Keeps a list of pre-made inactive copies of one prefab and hands them out for reuse, treating
 * any object inactive in the hierarchy as free. Callers must activate what they receive, since an
 * inactive object is returned again on the next call. When every copy is in use and willGrow is
 * set, growAmount more copies are added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPooler : MonoBehaviour
{
    public GameObject pooledObject;
    List<GameObject> pool;
    /// <summary>
    /// Number of copies created in Awake; growAmount is the number added per growth step.
    /// </summary>
    public int pooledAmount = 20;
    public bool willGrow = true;
    public int growAmount = 20;

    void Awake()
    {
        pool = new List<GameObject>();
        AddToPool(pooledAmount);
    }

    /// <summary>
    /// Linear scan for the first free object. If none is free and the pool grows, i equals the old
    /// count, which is the index of the first new copy; for example, with 20 copies in use, 20 are
    /// added and pool[20] is returned. Without growth the result is null.
    /// </summary>
    public GameObject GetPooledObject()
    {
        int i = 0;
        for (; i < pool.Count; i++)
        {
            if (!pool[i].activeInHierarchy)
            {
                return pool[i];                
            }
            
        }
        if (willGrow)
        {
            AddToPool(growAmount);
            return pool[i];
        }
        return null;
    }
    /// <summary>
    /// Appends amount new instances, parented under the pooler and deactivated so they count as
    /// free.
    /// </summary>
    void AddToPool(int amount)
    {
        int firstSlot = pool.Count;
        int lastSlot = pool.Count + amount;
        for (int i = firstSlot; i < lastSlot; i++)
        {
            pool.Add((GameObject)Instantiate(pooledObject));
            pool[i].transform.parent = transform;
            pool[i].SetActive(false);
        }
    }

    public void DisableAll()
    {
        foreach (GameObject obj in pool)
        {
            obj.SetActive(false);
        }
    }
    /// <summary>
    /// Defers DisableAll until the end of the current frame.
    /// </summary>
    public void SafeDisableAll()
    {
        StartCoroutine("DisableAtEndOfFrame");
    }
    IEnumerator DisableAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        DisableAll();
    }
    /// <summary>
    /// Returns a new list, so callers may change it without touching the pool.
    /// </summary>
    public List<GameObject> GetActiveObjects()
    {
        List<GameObject> temp = new List<GameObject>();
        for (int i = 0; i < pool.Count; i++)
        {

            if (pool[i].activeInHierarchy)
            {
                temp.Add(pool[i]);
            }

        }
        return temp;
    }

}
