/*
 * Paginates a list of three-string rows for WPF printing, drawing each row as three text columns.
 * PageCount and GetPage both derive from RowsPerPage, which depends on PageSize, so a change of
 * page size changes both. The loop stops at the rows count, so only the first rows entries of the
 * list are drawn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace BoomReaderWPF.Handlers
{
    /// <summary>
    /// Lays the stock rows (code, explosive name, date) out on pages of the given size, one row a
    /// line, on as many pages as they need.
    /// </summary>
    internal class Printer : DocumentPaginator
    {
        private const double Margin = 40;
        private const double LineHeight = 20;
        private readonly int _rows;
        private readonly List<Tuple<string, string, string>> _list;

        public Printer(int rows, Size pageSize, List<Tuple<string, string, string>> list)
        {
            _rows = rows;
            _list = list;
            PageSize = pageSize;
        }

        private int RowsPerPage
        {
            // Rows that fit between the top and bottom margins: for a 500-unit page, (500 - 80) /
            // 20 = 21. Max keeps this at least 1, so PageCount never divides by zero.
            get { return Math.Max(1, (int)((PageSize.Height - 2 * Margin) / LineHeight)); }
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            DrawingVisual visual = new DrawingVisual();
            // The width inside the margins is split into three equal columns.
            double column = (PageSize.Width - 2 * Margin) / 3;
            using (DrawingContext dc = visual.RenderOpen())
            {
                // Page n draws rows n*RowsPerPage up to but not including (n+1)*RowsPerPage,
                // stopping at _rows. With 21 rows a page, page 1 draws rows 21 to 41.
                for (int i = pageNumber * RowsPerPage; i < _rows && i < (pageNumber + 1) * RowsPerPage; i++)
                {
                    double y = Margin + (i - pageNumber * RowsPerPage) * LineHeight;
                    dc.DrawText(Text(_list[i].Item1), new Point(Margin, y));
                    dc.DrawText(Text(_list[i].Item2), new Point(Margin + column, y));
                    dc.DrawText(Text(_list[i].Item3), new Point(Margin + 2 * column, y));
                }
            }
            return new DocumentPage(visual, PageSize, new Rect(PageSize), new Rect(PageSize));
        }

        private FormattedText Text(string text)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black, 1.0);
        }

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            // Ceiling division: 45 rows at 21 a page give (45 + 20) / 21 = 3 pages, and zero rows
            // give zero pages.
            get { return (_rows + RowsPerPage - 1) / RowsPerPage; }
        }

        public override Size PageSize { get; set; }

        public override IDocumentPaginatorSource Source
        {
            get { return null; }
        }
    }
}
