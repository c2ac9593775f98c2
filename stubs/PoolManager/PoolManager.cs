// Stand-in for Pool Manager (Path-o-logical Games): PoolManager.Pools and SpawnPool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        // Host hook: makes (or replaces) the pool of that name; fill its Prefabs by name.
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new SpawnPool();
            this[poolName] = pool;
            return pool;
        }
    }

    public class SpawnPool
    {
        public readonly Dictionary<string, Transform> Prefabs = new Dictionary<string, Transform>();

        // A new active copy of the prefab registered under that name, placed at position under parent.
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform t = Object.Instantiate(Prefabs[prefabName], parent);
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
            return t;
        }
    }
}
