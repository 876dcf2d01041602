// Focuses the grid row whose key (KeyFieldName) has the given value, on its page.
using System;
using DevExpress.Web;

namespace Lib
{
    public static class GridViewDX
    {
        public static void PosicionaLinha(ASPxGridView grid, string valorChave)
        {
            // Does nothing without a value to look for or a key column.
            if (string.IsNullOrEmpty(valorChave) || string.IsNullOrEmpty(grid.KeyFieldName)) return;
            // Compares the key as text across the visible rows, so the first matching row is the
            // one focused.
            for (int i = 0; i < grid.VisibleRowCount; i++)
                if (Convert.ToString(grid.GetRowValues(i, grid.KeyFieldName)) == valorChave)
                {
                    int tamanho = grid.SettingsPager.PageSize;
                    // Opens the page holding the row, e.g. row 23 with 10 rows per page is page 2.
                    if (tamanho > 0) grid.PageIndex = i / tamanho;
                    grid.FocusedRowIndex = i;
                    return;
                }
        }
    }
}
