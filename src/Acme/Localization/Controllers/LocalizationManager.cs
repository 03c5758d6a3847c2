using System;
using UnityEngine;

namespace Acme.Localization.Controllers
{
    /// <summary>
    /// The game's texts by key; a key in a group is "group.key". A key without a text gives the key.
    /// </summary>
    [CreateAssetMenu(menuName = "Acme/Localization/Localization Manager", fileName = "LocalizationManager")]
    public class LocalizationManager : ScriptableObject
    {
        [Serializable]
        public class Text
        {
            public string Key;
            public string Value;
        }

        [SerializeField] private Text[] _texts;

        public string Get(string key)
        {
            var text = Array.Find(_texts, x => x.Key == key);
            return text == null ? key : text.Value;
        }

        public string Get(string group, string key)
        {
            return Get(group + "." + key);
        }
    }
}
