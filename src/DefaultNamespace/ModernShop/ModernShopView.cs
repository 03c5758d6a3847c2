/*
 * Plain model of the shop window. The manager fills public lists of rubric buttons, banners, lines
 * of cells and mail cells, and a host such as Program reads those lists. ClickRubric, ClickPremium
 * and ClickBanner forward to callbacks stored by Listen and CreateBanners; each mail cell's Take
 * carries its own callback. Listen must come before ClickRubric, because it supplies the name list
 * that the index is looked up in. DestroyCells clears lines, banners, mail and the empty-mail
 * text, but rubric buttons stay until DestroyRubricButtons.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace.ModernShop.Banners;
using ModernShop.Cells;
using Things.Models;
using UnityEngine;

namespace DefaultNamespace.ModernShop {

    /// <summary>
    /// The shop window. It keeps what it shows: rubric buttons, banners, lines of cells and mail
    /// cells; a press on one of them calls what Listen or the Create call handed it.
    /// </summary>
    public class ModernShopView : MonoBehaviour {

        public class Thing {
            public readonly Item Item;
            public readonly int Quantity;

            public Thing(Item item, int quantity) {
                Item = item;
                Quantity = quantity;
            }
        }

        /// <summary>
        /// State of one rubric button. Soon stays null unless set, and a MailCounter of 0 means
        /// Print shows no letter count.
        /// </summary>
        public class RubricButton {
            public string Name;
            public string Icon;
            public string Soon;
            public bool UpperLine;
            public bool LowerLine;
            public bool RedMark;
            public int MailCounter;
        }

        /// <summary>
        /// Root is the parent object for this line's cells.
        /// </summary>
        public class Line {
            public GameObject Root;
            public readonly List<ModernShopBaseCellView> Cells = new List<ModernShopBaseCellView>();
        }

        /// <summary>
        /// Take calls the onTake passed to CreateMailCell with the index captured when the cell was
        /// made.
        /// </summary>
        public class MailCell {
            public Item Item;
            public int Quantity;
            public string Name;
            public bool IsInGame;
            public Action Take;
        }

        public readonly List<RubricButton> Rubrics = new List<RubricButton>();
        public readonly List<ModernShopBannerType> Banners = new List<ModernShopBannerType>();
        public readonly List<Line> Lines = new List<Line>();
        public readonly List<MailCell> Mail = new List<MailCell>();

        private Action<string> _onRubric;
        private List<string> _rubricNames;
        private Action _onPremium;
        private Action<ModernShopBannerType> _onBanner;
        private ModernShopBaseCellView _lastCell;

        /// <summary>
        /// Stays at -1 until SelectRubric is called. No index is checked.
        /// </summary>
        public int SelectedRubric { get; private set; } = -1;
        /// <summary>
        /// Null until CreateEmptyMailCell, and reset to null by DestroyCells.
        /// </summary>
        public string EmptyMail { get; private set; }

        public void Attach(Transform parent) {
            transform.SetParent(parent);
            gameObject.SetActive(true);
        }

        public void Detach() {
            transform.SetParent(null);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps a reference to the given name list, not a copy. The banner callback is set by
        /// CreateBanners, not here.
        /// </summary>
        public void Listen(Action<string> onRubric, List<string> rubricNames, Action onPremium) {
            _onRubric = onRubric;
            _rubricNames = rubricNames;
            _onPremium = onPremium;
        }

        /// <summary>
        /// _rubricNames is kept. With no callback, a click afterwards invokes nothing.
        /// </summary>
        public void Unlisten() {
            _onRubric = null;
            _onPremium = null;
            _onBanner = null;
        }

        public void ClickRubric(int index) {
            // With Catalogue's rubrics, index 1 passes "Free". When no listener is set, ?. skips
            // evaluating the argument, so even a bad index does not throw.
            _onRubric?.Invoke(_rubricNames[index]);
        }

        public void ClickPremium() {
            _onPremium?.Invoke();
        }

        public void ClickBanner(int index) {
            // Like ClickRubric, the index is only read when a banner callback is set.
            _onBanner?.Invoke(Banners[index]);
        }

        /// <summary>
        /// Buttons are appended, so a button's index is its creation order. The SetRubric methods
        /// and SetMailCounter use that index.
        /// </summary>
        public void CreateRubricButton(string name, string icon) {
            Rubrics.Add(new RubricButton { Name = name, Icon = icon });
        }

        public void DestroyRubricButtons() {
            Rubrics.Clear();
        }

        public void SelectRubric(int index) {
            SelectedRubric = index;
        }

        public void SetRubricSoon(int index, string text) {
            Rubrics[index].Soon = text;
        }

        public void SetRubricLines(int index, bool upper, bool lower) {
            Rubrics[index].UpperLine = upper;
            Rubrics[index].LowerLine = lower;
        }

        public void SetRedMarkOnRubric(int index, bool active) {
            Rubrics[index].RedMark = active;
        }

        public void SetMailCounter(int index, int count) {
            Rubrics[index].MailCounter = count;
        }

        /// <summary>
        /// Appends banners and replaces the callback. A second call without DestroyLines leaves the
        /// earlier banners in the list.
        /// </summary>
        public void CreateBanners(List<ModernShopBannerType> banners, Action<ModernShopBannerType> onClick) {
            Banners.AddRange(banners);
            _onBanner = onClick;
        }

        /// <summary>
        /// Appends after any existing lines, so DestroyLines must run first for the new lines to
        /// start at index 0.
        /// </summary>
        public void CreateLines(int quantity) {
            for (int i = 0; i < quantity; i++) {
                Lines.Add(new Line { Root = new GameObject("Line") });
            }
        }

        /// <summary>
        /// Uses GameObjects supplied by the scene as line roots instead of creating new ones.
        /// </summary>
        public void RecieveLines(GameObject[] lines) {
            foreach (var line in lines) {
                Lines.Add(new Line { Root = line });
            }
        }

        public T Create<T>(int line) where T : ModernShopBaseCellView, new() {
            var cell = new GameObject(typeof(T).Name).AddComponent<T>();
            cell.transform.SetParent(Lines[line].Root.transform);
            Lines[line].Cells.Add(cell);
            _lastCell = cell;
            return cell;
        }

        /// <summary>
        /// Acts only on the most recently created cell. Before any Create, _lastCell is null and
        /// this throws NullReferenceException. The hidden cell stays in Cells, so later indexes do
        /// not shift.
        /// </summary>
        public void DeactivateLast() {
            _lastCell.gameObject.SetActive(false);
        }

        /// <summary>
        /// Banners are cleared together with the lines. The banner callback is kept.
        /// </summary>
        public void DestroyLines() {
            Lines.Clear();
            Banners.Clear();
        }

        /// <summary>
        /// Clears everything DestroyLines clears, plus the mail cells and the empty-mail text.
        /// Rubric buttons are left.
        /// </summary>
        public void DestroyCells() {
            DestroyLines();
            Mail.Clear();
            EmptyMail = null;
        }

        /// <summary>
        /// The captured index is whatever the caller passed, not necessarily the cell's position in
        /// Mail.
        /// </summary>
        public void CreateMailCell(Item item, int quantity, string name, Action<int> onTake, int index, bool isInGame) {
            Mail.Add(new MailCell { Item = item, Quantity = quantity, Name = name, IsInGame = isInGame, Take = () => onTake(index) });
        }

        /// <summary>
        /// Only one empty-mail text is kept. A later call replaces it.
        /// </summary>
        public void CreateEmptyMailCell(string text) {
            EmptyMail = text;
        }
    }
}
