/*
 * Holds a fixed rows-by-columns grid of InfoTableCell objects for a drawn information table and
 * measures how large each row or column needs to be. The constructor fills every slot with a
 * default empty text cell, so callers then overwrite single cells by index through setLabel or
 * setColourBox. Sizing works by drawing each cell at its natural size and keeping the largest
 * extent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace DeepSoilProject
{
    public class InfoTable
    {
        //Graphics output InfoGrid;
        protected List<List<InfoTableCell>> _infoGrid;
        protected int _num_rows;
        protected int _num_cols;

        #region "Constructors"
        public InfoTable(int rows, int cols)
        {
            _num_rows = rows;
            _num_cols = cols;
            _infoGrid = new List<List<InfoTableCell>>(_num_rows);
            for (int i = 0; i < _num_rows; i++)
            {
                _infoGrid.Add(new List<InfoTableCell>(_num_cols));
                for (int j = 0; j < _num_cols; j++)
                {
                    _infoGrid[i].Add(new InfoTableCell());
                }
            }
        }
        #endregion

        #region "Methods"
        public void setLabel(String str, int row, int col, InfoTableCellDrawParam draw_param)
        {
            // Replaces the whole cell; row and col must lie inside the size given to the
            // constructor, or the list indexer throws.
            _infoGrid[row][col] = new InfoTableCell(str, draw_param);
        }
        public void setColourBox(SolidColorBrush boxColour, int row, int col, InfoTableCellDrawParam draw_param)
        {
            _infoGrid[row][col] = new InfoTableCell(boxColour, draw_param);
        }

        public double getAutoRowHeight(int row)
        {
            List<List<InfoTableCell>> IG = InfoGrid;
            double ret_val = 0;
            for (int j = 0; j < IG[row].Count(); j++)
            {
                Canvas c;
                // Passing -1 for both sizes makes the cell size itself to its content; e.g. cells
                // 22 and 30 high in one row give 30.
                IG[row][j].drawCell(out c, -1, -1);

                double h = c.Height;
                ret_val = Math.Max(ret_val, h);
            }
            return ret_val;
        }
        public double getAutoColWidth(int col)
        {
            List<List<InfoTableCell>> IG = InfoGrid;
            double ret_val = 0;
            for (int i = 0; i < IG.Count(); i++)
            {
                Canvas c;
                // Uses each row's natural width for this column and keeps the widest.
                IG[i][col].drawCell(out c, -1, -1);

                double w = c.Width;
                ret_val = Math.Max(ret_val, w);
            }
            return ret_val;
        }
        #endregion

        #region "Internal Get Properties"
        public List<List<InfoTableCell>> InfoGrid
        {
            get { return _infoGrid; }
        }
        public int Rows
        {
            get { return _num_rows; }
        }
        public int Cols
        {
            get { return _num_cols; }
        }
        #endregion
    }
}
