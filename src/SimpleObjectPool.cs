/*
 * Hands out instances of one prefab and takes them back. Returned objects wait inactive in a stack
 * under the pool and are reused last in, first out. A new instance is made only when the stack is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleObjectPool : MonoBehaviour
{
    public GameObject prefab;

    private Stack<GameObject> inactiveInstances = new Stack<GameObject>();

    public GameObject GetObject()
    {
        GameObject spawnedGameObject;

        if (inactiveInstances.Count > 0)
        {
            spawnedGameObject = inactiveInstances.Pop();
        }
        else
        {
            spawnedGameObject = Instantiate(prefab);
        }

        // enable and return it
        spawnedGameObject.SetActive(false);
        spawnedGameObject.transform.SetParent(null);
        spawnedGameObject.SetActive(true);

        return spawnedGameObject;
    }

    public void ReturnObject(GameObject toReturn)
    {
        toReturn.SetActive(false);
        toReturn.transform.SetParent(this.transform);
        inactiveInstances.Push(toReturn);
    }
}
