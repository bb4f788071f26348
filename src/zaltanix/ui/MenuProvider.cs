/*
 * Creates menus from Resources prefabs by name and caches them. The first request instantiates the
 * prefab through the container, so it is injected, and hides it at once; later requests return the
 * cached instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.ui
{
    public class MenuProvider
    {
        private readonly DiContainer _container;
        private readonly Dictionary<string, BasicMenu> _menus = new Dictionary<string, BasicMenu>();

        public MenuProvider(DiContainer container)
        {
            _container = container;
        }

        public void GetMenu<T>(string name, Action<T> callback) where T : BasicMenu
        {
            callback(GetMenuNow<T>(name));
        }

        public T GetMenuNow<T>(string name) where T : BasicMenu
        {
            BasicMenu menu;
            // A destroyed menu compares equal to null in Unity, so it is created again.
            if (!_menus.TryGetValue(name, out menu) || menu == null)
            {
                menu = _container.InstantiatePrefabForComponent<T>(Resources.Load<T>(name));
                menu.HideNow();
                _menus[name] = menu;
            }
            return (T)menu;
        }
    }
}
