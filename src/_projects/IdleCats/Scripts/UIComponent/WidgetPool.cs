/*
 * Recycles UI objects by name. A lazily created singleton keeps a stack of inactive objects for
 * each name, and builds a new instance from Resources only when that stack is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class WidgetPool : MonoBehaviour
    {
        private static WidgetPool _instance;

        private readonly Dictionary<string, Stack<GameObject>> _free = new Dictionary<string, Stack<GameObject>>();

        public static WidgetPool instance
        {
            get
            {
                if (_instance == null) _instance = new GameObject("WidgetPool").AddComponent<WidgetPool>();
                return _instance;
            }
        }

        public GameObject getObject(string name, bool onTop = false)
        {
            Stack<GameObject> free;
            GameObject go = _free.TryGetValue(name, out free) && free.Count > 0 ? free.Pop() : Instantiate(Resources.Load<GameObject>(name), transform);
            // Renaming drops Unity's clone suffix, so returnObject files the object under the name
            // it was requested by.
            go.name = name;
            if (onTop) go.transform.SetAsLastSibling();
            go.SetActive(true);
            return go;
        }

        public void returnObject(GameObject go)
        {
            go.SetActive(false);
            // Moves the object under the pool while keeping its local transform values.
            go.transform.SetParent(transform, false);
            Stack<GameObject> free;
            if (!_free.TryGetValue(go.name, out free)) _free[go.name] = free = new Stack<GameObject>();
            free.Push(go);
        }
    }
}
