/*
 * Persists game progress as one JSON string in PlayerPrefs. Save gathers the game controller's
 * model and every farm's dynamic model into a SaveData, serializes it through IJsonSystem and
 * flushes PlayerPrefs to disk, and Load reverses this.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using zaltanix.json;
using Zenject;

namespace zaltanix.idlecats
{
    public class SaveSystem
    {
        private const string SAVE_KEY = "idlecats_save";

        public class SaveData
        {
            public GameModel game;
            public List<FarmDynamicModel> farms;
        }

        [Inject] private GameController _gameController;
        [Inject] private FarmSystem _farmSystem;
        [Inject] private IJsonSystem _jsonSystem;

        public void Save()
        {
            SaveData data = new SaveData { game = _gameController.model, farms = _farmSystem.modelManager.models.Select(f => f.dynamicModel).ToList() };
            PlayerPrefs.SetString(SAVE_KEY, _jsonSystem.SerializeObject(data));
            PlayerPrefs.Save();
        }

        public SaveData Load()
        {
            string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
            // A missing or empty save yields null rather than an empty SaveData, so callers can
            // tell a first run apart.
            return string.IsNullOrEmpty(json) ? null : _jsonSystem.DeserializeObject<SaveData>(json);
        }
    }
}
