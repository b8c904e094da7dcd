// Stand-in for the EnhancedScroller plug-in (EnhancedUI.EnhancedScroller): a list that asks its delegate for cells and reuses them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour { }

    public class EnhancedScroller : MonoBehaviour
    {
        public IEnhancedScrollerDelegate Delegate;
        List<EnhancedScrollerCellView> shown = new List<EnhancedScrollerCellView>();
        List<(EnhancedScrollerCellView prefab, EnhancedScrollerCellView cell)> pool = new List<(EnhancedScrollerCellView, EnhancedScrollerCellView)>();

        /// <summary>Recycles the shown cells, then shows one cell per data row, in order, one row size below the other.</summary>
        public void ReloadData()
        {
            foreach (EnhancedScrollerCellView cell in shown) cell.gameObject.SetActive(false);
            shown.Clear();
            float offset = 0;
            for (int i = 0; i < Delegate.GetNumberOfCells(this); i++)
            {
                EnhancedScrollerCellView cell = Delegate.GetCellView(this, i, i);
                cell.transform.parent = transform;
                cell.transform.localPosition = new Vector3(0, -offset, 0);
                offset += Delegate.GetCellViewSize(this, i);
                cell.gameObject.SetActive(true);
                shown.Add(cell);
            }
        }

        /// <summary>A recycled cell made from this prefab, else a new copy of it.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var free = pool.FirstOrDefault(p => p.prefab == cellPrefab && !shown.Contains(p.cell));
            if (free.cell != null) return free.cell;
            EnhancedScrollerCellView cell = Instantiate(cellPrefab, transform);
            pool.Add((cellPrefab, cell));
            return cell;
        }
    }
}
