// Stand-in for PathologicalGames PoolManager: named SpawnPools that reuse despawned instances of a prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly PoolDictionary Pools = new PoolDictionary();

        static PoolManager() => UnityStandIn.Runner.OnReset += Pools.Clear;
    }

    public class PoolDictionary
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, Action<SpawnPool>> onCreated = new Dictionary<string, Action<SpawnPool>>();

        public SpawnPool this[string poolName] => pools.TryGetValue(poolName, out SpawnPool pool) ? pool : null;
        public bool ContainsKey(string poolName) => pools.ContainsKey(poolName);
        public SpawnPool Create(string poolName) => new GameObject(poolName).AddComponent<SpawnPool>();

        public void AddOnCreatedDelegate(string poolName, Action<SpawnPool> createdDelegate)
        {
            onCreated.TryGetValue(poolName, out Action<SpawnPool> existing);
            onCreated[poolName] = existing + createdDelegate;
            if (pools.TryGetValue(poolName, out SpawnPool pool)) createdDelegate(pool);
        }

        public void Destroy(string poolName)
        {
            if (!pools.TryGetValue(poolName, out SpawnPool pool)) return;
            pools.Remove(poolName);
            UnityEngine.Object.Destroy(pool.gameObject);
        }

        public void DestroyAll()
        {
            foreach (SpawnPool pool in new List<SpawnPool>(pools.Values)) UnityEngine.Object.Destroy(pool.gameObject);
            pools.Clear();
        }

        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
            if (onCreated.TryGetValue(pool.poolName, out Action<SpawnPool> created)) created(pool);
        }

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out SpawnPool p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName);
        }

        internal void Clear() { pools.Clear(); onCreated.Clear(); }
    }

    /// <summary>
    /// Pools grow without bound: there is no preloading, instance limit or culling of despawned
    /// instances, all of which PoolManager's per-prefab settings provide.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name;
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform);
        public T Spawn<T>(T prefab) where T : Component => Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
        public T Spawn<T>(T prefab, Vector3 pos, Quaternion rot) where T : Component => Spawn(prefab.transform, pos, rot).GetComponent<T>();

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform inst = despawned.Find(t => t != null && prefabOf[t] == prefab);
            if (inst != null)
                despawned.Remove(inst);
            else
            {
                inst = Instantiate(prefab, pos, rot);
                inst.SetParent(transform);
                prefabOf[inst] = prefab;
            }
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            spawned.Add(inst);
            inst.gameObject.SendMessage("OnSpawned", this);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance)) return;
            despawned.Add(instance);
            instance.gameObject.SendMessage("OnDespawned", this);
            instance.gameObject.SetActive(false);
        }

        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnLater(instance, seconds));

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Despawn(instance);
        }

        public bool IsSpawned(Transform instance) => spawned.Contains(instance);
    }
}
