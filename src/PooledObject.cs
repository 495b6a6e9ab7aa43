/*
 * Stores the SimpleObjectPool that this object's code can reach.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    public SimpleObjectPool pool;
}
