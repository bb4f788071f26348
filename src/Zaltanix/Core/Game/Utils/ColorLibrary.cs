/*
 * Asset mapping string keys to colours. Entries are searched in order, so the first entry with a
 * matching key wins, and null entries are skipped.
 */
using System;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public interface IColorLibrary
    {
        Color GetAssociatedColor(string key);
    }

    public class ColorLibrary : ScriptableObject, IColorLibrary
    {
        [Serializable]
        public class Entry
        {
            public string key;
            public Color color = Color.white;
        }

        public Entry[] entries = new Entry[0];

        public Color GetAssociatedColor(string key)
        {
            Entry entry = Array.Find(entries, e => e != null && e.key == key);
            if (entry == null)
            {
                // An unknown key logs a warning and falls back to white, the same colour new
                // entries start with.
                Debug.LogWarning("ColorLibrary: no colour for " + key);
                return Color.white;
            }
            return entry.color;
        }
    }
}
