using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out copies of one prefab under Parent and takes them back inactive under the pool's own
/// transform, so Parent holds only the objects in use. Parent must not be the pool's own
/// transform.
/// </summary>
public class Pool : MonoBehaviour
{
    [SerializeField] private GameObject instObj;
    [SerializeField] private Transform parent;

    private readonly Stack<GameObject> freeObjs = new Stack<GameObject>();

    public Transform Parent => parent;

    /// <summary>
    /// Reuses a given-back object when there is one, otherwise instantiates a new one; either way
    /// it ends up active as the last child of Parent.
    /// </summary>
    public GameObject GetObj()
    {
        GameObject obj;
        if (freeObjs.Count > 0)
        {
            obj = freeObjs.Pop();
            obj.transform.SetParent(parent);
        }
        else
        {
            obj = Instantiate(instObj, parent);
        }

        obj.SetActive(true);
        return obj;
    }

    public void GiveBackObj(Transform trans) => GiveBackObj(trans.gameObject);

    public void GiveBackObj(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.SetParent(transform);
        freeObjs.Push(obj);
    }

    public void GiveBackAllChilds()
    {
        // Backwards, because every given-back child leaves Parent.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GiveBackObj(parent.GetChild(i));
        }
    }
}
