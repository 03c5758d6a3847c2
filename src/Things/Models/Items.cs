/*
 * Asset holding an item array; Get returns the first item whose product Uid matches, else null.
 */
using System;
using UnityEngine;

namespace Things.Models {

    [CreateAssetMenu(menuName = "Things/Items", fileName = "Items")]
    public class Items : ScriptableObject {

        [SerializeField] private Item[] _items;

        public Item Get(string uid) {
            return Array.Find(_items, x => x.Uid.Uid == uid);
        }
    }
}
