// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller, EnhancedUI.SmallList): ReloadData asks the
// delegate for the number of cells and their sizes, and creates the cells that fall in the viewport
// through the delegate's GetCellView; GetCellView(prefab) reuses a recycled cell of that prefab or
// instantiates one. No layout runs: the viewport's length along the scroll axis is ScrollRectSize.
// Not echo17's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI
{
    [Serializable]
    public class SmallList<T>
    {
        public T[] data = new T[0];
        public int Count;

        public T this[int i] { get { if (i < 0 || i >= Count) throw new ArgumentOutOfRangeException(nameof(i)); return data[i]; } set { data[i] = value; } }

        public void Add(T item)
        {
            if (Count == data.Length) Array.Resize(ref data, Math.Max(4, data.Length * 2));
            data[Count++] = item;
        }

        public void Clear()
        {
            Array.Clear(data, 0, data.Length);
            Count = 0;
        }
    }
}

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public interface IEnhancedScrollerCellView
    {
        string cellIdentifier { get; set; }
        int cellIndex { get; set; }
        int dataIndex { get; set; }
        bool active { get; set; }
        void RefreshCellView();
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollDirectionEnum { Vertical, Horizontal }

        private readonly SmallList<IEnhancedScrollerCellView> _activeCellViews = new SmallList<IEnhancedScrollerCellView>();
        private readonly List<IEnhancedScrollerCellView> _recycled = new List<IEnhancedScrollerCellView>();
        private readonly Dictionary<IEnhancedScrollerCellView, IEnhancedScrollerCellView> _prefabOf = new Dictionary<IEnhancedScrollerCellView, IEnhancedScrollerCellView>();
        private Transform _container;
        private Transform _recycledContainer;

        public ScrollDirectionEnum scrollDirection;
        public float spacing;

        public IEnhancedScrollerDelegate Delegate { get; set; }
        public SmallList<IEnhancedScrollerCellView> activeCellViews { get { return _activeCellViews; } }

        /// <summary>
        /// Settable here, with a fixed default of 1920, where EnhancedScroller reads it from the
        /// scroll rect's size.
        /// </summary>
        public float ScrollRectSize { get; set; } = 1920f;

        /// <summary>
        /// Read-only here, whereas in EnhancedScroller setting it scrolls the view.
        /// </summary>
        public float ScrollPosition { get; private set; }

        public float NormalizedScrollPosition { get; private set; }

        public void ReloadData(float scrollPositionFactor = 0f)
        {
            if (Delegate == null) throw new InvalidOperationException("EnhancedScroller.ReloadData: no Delegate set");
            for (int i = 0; i < _activeCellViews.Count; i++) Recycle(_activeCellViews[i]);
            _activeCellViews.Clear();

            int count = Delegate.GetNumberOfCells(this);
            var offsets = new float[count + 1];
            for (int i = 0; i < count; i++) offsets[i + 1] = offsets[i] + Delegate.GetCellViewSize(this, i) + (i < count - 1 ? spacing : 0f);
            NormalizedScrollPosition = Mathf.Clamp01(scrollPositionFactor);
            ScrollPosition = NormalizedScrollPosition * Mathf.Max(0f, offsets[count] - ScrollRectSize);

            float end = ScrollPosition + ScrollRectSize;
            for (int i = 0; i < count; i++)
            {
                if (offsets[i + 1] < ScrollPosition || offsets[i] > end) continue;
                // Passes the same index as data and cell index because there is no loop mode here;
                // EnhancedScroller's looping makes them differ.
                var cell = Delegate.GetCellView(this, i, i);
                if (cell == null) continue;
                cell.cellIndex = i;
                cell.dataIndex = i;
                cell.active = true;
                var t = ((Component)cell).transform;
                t.SetParent(Container(), false);
                t.SetAsLastSibling();
                PlaceAt(t, offsets[i]);
                _activeCellViews.Add(cell);
            }
        }

        public IEnhancedScrollerCellView GetCellView(IEnhancedScrollerCellView cellPrefab)
        {
            var prefab = (Component)cellPrefab;
            _recycled.RemoveAll(cell => (Component)cell == null);
            // Matches a recycled cell by the prefab it was made from, where EnhancedScroller
            // matches by cellIdentifier.
            foreach (var cell in _recycled)
                if (_prefabOf.TryGetValue(cell, out var source) && source == cellPrefab)
                {
                    _recycled.Remove(cell);
                    ((Component)cell).transform.SetParent(Container(), false);
                    return cell;
                }
            var copy = Instantiate(prefab.gameObject, Container(), false);
            var view = (IEnhancedScrollerCellView)copy.GetComponent(prefab.GetType());
            view.cellIdentifier = cellPrefab.cellIdentifier;
            _prefabOf[view] = cellPrefab;
            return view;
        }

        private void Recycle(IEnhancedScrollerCellView cell)
        {
            cell.active = false;
            var c = (Component)cell;
            if (c == null) return;
            if (_recycledContainer == null)
            {
                var go = new GameObject("Recycled Cells", typeof(RectTransform));
                go.transform.SetParent(transform, false);
                go.SetActive(false);
                _recycledContainer = go.transform;
            }
            c.transform.SetParent(_recycledContainer, false);
            if (_prefabOf.ContainsKey(cell)) _recycled.Add(cell);
        }

        private Transform Container()
        {
            if (_container == null)
            {
                var go = new GameObject("Container", typeof(RectTransform));
                go.transform.SetParent(transform, false);
                _container = go.transform;
            }
            return _container;
        }

        private void PlaceAt(Transform t, float offset)
        {
            var p = scrollDirection == ScrollDirectionEnum.Vertical ? new Vector2(0f, -offset) : new Vector2(offset, 0f);
            if (t is RectTransform rt) rt.anchoredPosition = p;
            else t.localPosition = p;
        }
    }
}
