/*
 * Recycles GameObjects by prefab name. getObject pops an inactive instance from that name's stack.
 * When none is free, it instantiates the prefab found in the prefabs array, falling back to
 * Resources. unloadObject deactivates the object, parents it under the pool and pushes it onto the
 * stack for its name. The static instance is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class GameObjectPool : MonoBehaviour
    {
        public static GameObjectPool instance;

        public GameObject[] prefabs;

        private readonly Dictionary<string, Stack<GameObject>> _free = new Dictionary<string, Stack<GameObject>>();

        private void Awake()
        {
            instance = this;
        }

        public GameObject getObject(string prefabName)
        {
            Stack<GameObject> free;
            GameObject go = _free.TryGetValue(prefabName, out free) && free.Count > 0 ? free.Pop() : null;
            if (go == null)
            {
                GameObject prefab = System.Array.Find(prefabs, p => p != null && p.name == prefabName) ?? Resources.Load<GameObject>(prefabName);
                go = Instantiate(prefab);
                // Renaming drops the (Clone) suffix that Instantiate adds, so unloadObject, which
                // keys by go.name, files the object under the same name that getObject looks up.
                go.name = prefabName;
            }
            go.SetActive(true);
            return go;
        }

        public void unloadObject(GameObject go, bool resetTransform = false)
        {
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            if (resetTransform)
            {
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
            }
            Stack<GameObject> free;
            if (!_free.TryGetValue(go.name, out free))
            {
                _free[go.name] = free = new Stack<GameObject>();
            }
            free.Push(go);
        }
    }
}
