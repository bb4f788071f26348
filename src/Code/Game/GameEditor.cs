/*
 * Keeps one lazily created editor object and the list of menus registered with it. Each menu class
 * gets its own single instance from GameEditorMenu<T>.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.gameeditor
{
    // The in-game editor: holds the debug menus the game registers.
    public class GameEditor : MonoBehaviour
    {
        private static GameEditor _instance;
        private readonly List<GameEditorMenu> _menus = new List<GameEditorMenu>();

        public static GameEditor instance
        {
            get
            {
                // Unity's == also treats a destroyed component as null, so a new GameObject is
                // made if the old one was destroyed.
                if (_instance == null)
                    _instance = new GameObject("GameEditor").AddComponent<GameEditor>();
                return _instance;
            }
        }

        /// <summary>
        /// A read-only wrapper over the live list: later registrations show through it, and writes
        /// through it throw.
        /// </summary>
        public IList<GameEditorMenu> menus { get { return _menus.AsReadOnly(); } }

        public void RegisterMenu(GameEditorMenu menu)
        {
            // Menus compare by reference here, so registering the same instance twice keeps only
            // one entry.
            if (!_menus.Contains(menu))
                _menus.Add(menu);
        }
    }

    public abstract class GameEditorMenu
    {
    }

    public abstract class GameEditorMenu<T> : GameEditorMenu where T : GameEditorMenu<T>, new()
    {
        /// <summary>
        /// Created when the closed type is first used, once per concrete menu class.
        /// </summary>
        public static readonly T instance = new T();
    }

    public class CoreServerGameEditorMenu : GameEditorMenu<CoreServerGameEditorMenu> { }

    public class InAppGameEditorMenu : GameEditorMenu<InAppGameEditorMenu> { }

    public class PlayerInfoGameEditorMenu : GameEditorMenu<PlayerInfoGameEditorMenu> { }
}
