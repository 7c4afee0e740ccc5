/*
 * Holds an inspector-configured table of scene models, grouped by inventory group, with each model
 * tagged by its inventory type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belderix.Store
{
    public class ItemModels : MonoBehaviour
    {

        [System.Serializable]
        public class Model
        {
            [SerializeField] string name;
            public Belderix.Generic.InventoryType type;
            public GameObject model;
        }
        [System.Serializable]
        public class ModelGroup
        {
            [SerializeField] string name;
            public Belderix.Generic.InventoryGroup groupType;
            public List<Model> models;
        }

        /// <summary>
        /// A lookup here means scanning groups for the group type, then scanning its models for the
        /// type.
        /// </summary>
        public List<ModelGroup> groups;
    }
}
