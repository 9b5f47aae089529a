// Stand-in for PoolManager (Path-o-logical Games): named spawn pools that reuse despawned instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static SpawnPoolsDict Pools { get; } = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName] { get { return pools[poolName]; } }

        public bool ContainsKey(string poolName) { return pools.ContainsKey(poolName); }

        /// <summary>Destroys the pool's GameObject (and what lies under it).</summary>
        public bool Destroy(string poolName)
        {
            SpawnPool pool;
            if (!pools.TryGetValue(poolName, out pool)) return false;
            pools.Remove(poolName);
            Object.Destroy(pool.gameObject);
            return true;
        }

        internal void Add(SpawnPool pool) { pools[pool.poolName] = pool; }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool registered;
            if (pools.TryGetValue(pool.poolName, out registered) && registered == pool) pools.Remove(pool.poolName);
        }
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount;

        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        [SerializeField] List<Transform> prefabs = new List<Transform>();
        List<Transform> spawned = new List<Transform>();
        List<Transform> despawned = new List<Transform>();
        Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();

        /// <summary>Registers a prefab; Spawn finds it by its name.</summary>
        public void AddPrefab(Transform prefab) { prefabs.Add(prefab); }

        /// <summary>
        /// preloadAmount is ignored here, so instances are made only by Spawn, while PoolManager
        /// creates that many despawned ones when the prefab pool is added.
        /// </summary>
        public void CreatePrefabPool(PrefabPool prefabPool) { AddPrefab(prefabPool.prefab); }

        void Awake()
        {
            // Own copies, so a pool cloned from another never shares its lists.
            prefabs = new List<Transform>(prefabs);
            spawned = new List<Transform>();
            despawned = new List<Transform>();
            prefabOf = new Dictionary<Transform, string>();
            // Only "(Clone)" is stripped here, so an object named "EnemyPool" registers as
            // "EnemyPool", while PoolManager also drops "Pool" and registers "Enemy".
            if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("(Clone)", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() { PoolManager.Pools.Remove(this); }

        public Transform Spawn(string prefabName)
        {
            Transform prefab = prefabs.FindLast(p => p != null && p.name == prefabName);
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return null;
            }
            despawned.RemoveAll(t => t == null);
            Transform inst = despawned.Find(t => prefabOf[t] == prefabName);
            if (inst != null)
            {
                despawned.Remove(inst);
                inst.parent = transform;
                inst.gameObject.SetActive(true);
            }
            else
            {
                // The copy keeps Unity's "(Clone)" suffix here, while PoolManager renames each new
                // instance to the prefab name plus a three-digit count.
                inst = ((GameObject)Instantiate(prefab.gameObject)).transform;
                prefabOf[inst] = prefabName;
                inst.parent = transform;
                inst.gameObject.SetActive(true);
            }
            spawned.Add(inst);
            inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance) { Despawn(instance, transform); }

        public void Despawn(Transform instance, Transform parent)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
                return;
            }
            instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.parent = parent;
            despawned.Add(instance);
        }

        public bool IsSpawned(Transform instance) { return spawned.Contains(instance); }
    }
}
