/*
 * Keeps models both in insertion order in models and by id in modelFromId, and every add, remove
 * or clear updates both collections. AddModel relies on unique ids, because Dictionary.Add throws
 * on a repeated id. GetModel returns default(ModelType) for an unknown id, and RemoveModel ignores
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class ModelManager<ModelType> where ModelType : IModelType
    {
        //---------------------------------------
        // Public Fields

        public Dictionary<int, ModelType> modelFromId = new Dictionary<int, ModelType>();
        public List<ModelType> models = new List<ModelType>();

        //---------------------------------------
        // Public Methods

        public void Clear()
        {
            modelFromId.Clear();
            if (models != null) { models.Clear(); }
        }

        public ModelType GetModel(int id)
        {
            if (modelFromId.ContainsKey(id))
            {
                return modelFromId[id];
            }
            return default(ModelType);
        }

        public bool HasModel(int id)
        {
            return modelFromId.ContainsKey(id);
        }

        public void AddModel(ModelType model)
        {
            models.Add(model);
            modelFromId.Add(model.id, model);
        }

        public void RemoveModel(int id)
        {
            if (modelFromId.ContainsKey(id))
            {
                ModelType model = modelFromId[id];
                // List.Remove removes the first equal element with a linear search.
                models.Remove(model);
                modelFromId.Remove(id);
            }
        }
    }
}
