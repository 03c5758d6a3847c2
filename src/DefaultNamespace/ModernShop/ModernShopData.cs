/*
 * Asset describing the shop's layout: rubrics in order, each with a type, an icon, banners and
 * lines of cells. Each GetRubric list projects the rubrics in that same order, so index i means
 * the same rubric in every list. It also matches the indexes taken by the other getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.ModernShop.Banners;
using ModernShop.Cells;
using UnityEngine;

namespace DefaultNamespace.ModernShop {

    /// <summary>
    /// The shop's rubrics in order: each with its banners and lines of cells.
    /// </summary>
    [CreateAssetMenu(menuName = "ModernShop/Modern Shop Data", fileName = "ModernShopData")]
    public class ModernShopData : ScriptableObject {

        [Serializable]
        public class Rubric {
            public string Uid;
            public string Icon;
            public TypeModernShopRubric Type;
            public List<ModernShopBannerType> Banners = new List<ModernShopBannerType>();
            public List<Line> Lines = new List<Line>();
        }

        [Serializable]
        public class Line {
            public List<ModernShopCell> Cells = new List<ModernShopCell>();
        }

        /// <summary>
        /// This stays null until it is serialized or set, as Catalogue does through Host.Set. Every
        /// getter reads it.
        /// </summary>
        [SerializeField] private List<Rubric> _rubrics;

        public List<string> GetRubricNames() {
            return _rubrics.Select(x => x.Uid).ToList();
        }

        public List<string> GetRubricIcons() {
            return _rubrics.Select(x => x.Icon).ToList();
        }

        public List<TypeModernShopRubric> GetRubricTypes() {
            return _rubrics.Select(x => x.Type).ToList();
        }

        public int GetRubricPosition(string uid) {
            // Returns -1 when no rubric has that uid.
            return _rubrics.FindIndex(x => x.Uid == uid);
        }

        /// <summary>
        /// The index must be a valid rubric position, or the list indexer throws.
        /// </summary>
        public int GetAmountLinesInRubric(int index) {
            return _rubrics[index].Lines.Count;
        }

        /// <summary>
        /// Returns the rubric's live list, so adding to it changes the asset.
        /// </summary>
        public List<ModernShopBannerType> GetBanners(int index) {
            return _rubrics[index].Banners;
        }

        /// <summary>
        /// Both indexes must be valid. The returned list is live.
        /// </summary>
        public List<ModernShopCell> GetCells(int rubric, int line) {
            return _rubrics[rubric].Lines[line].Cells;
        }
    }
}
