using System.Collections.Generic;
using UnityEngine;

namespace BRIVONOR
{
    public enum ObjectPoolID
    {
        Wall,
        WallInGame,
        Key,
        MazeRunner,
        Bomb,
        WallSaw,
        PathSaw
    }

    /// <summary>
    /// One pool per ObjectPoolID; prefabs are set in the inspector in ObjectPoolID order. An object
    /// is reused once it has been deactivated.
    /// </summary>
    public class PoolingHelper : Singleton<PoolingHelper>
    {
        public GameObject[] prefabs;
        private readonly Dictionary<ObjectPoolID, List<GameObject>> pools = new Dictionary<ObjectPoolID, List<GameObject>>();

        public static GameObject SpawnObject(ObjectPoolID id)
        {
            if (!instance.pools.TryGetValue(id, out List<GameObject> pool))
            {
                pool = new List<GameObject>();
                instance.pools[id] = pool;
            }
            GameObject spawned = pool.Find(pooled => !pooled.activeSelf);
            if (spawned == null)
            {
                spawned = Instantiate(instance.prefabs[(int)id]);
                pool.Add(spawned);
            }
            spawned.SetActive(true);
            return spawned;
        }
    }
}
