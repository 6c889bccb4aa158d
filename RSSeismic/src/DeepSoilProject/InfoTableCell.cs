/*
 * Represents one cell of an InfoTable, either a text label or a small coloured swatch, and renders
 * it as a new WPF Canvas each time it is drawn. Each cell keeps its own copy of the drawing
 * parameters, which supply colours, font and margin. drawCell picks the renderer from the cell
 * type. A width or height of -1 sizes that dimension from the content plus the margin on both
 * sides, which is how InfoTable measures rows and columns. Both renderers add a bordered
 * background to the canvas before the content, so the content is drawn on top.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

using CommunityToolkit.Mvvm.ComponentModel;

namespace DeepSoilProject
{
    //An InfoTableCell is a single cell of the drawing table for an InfoTable
    public class InfoTableCell
    {
        public enum ITCellType
        {
            IGCT_STRING,
            IGCT_COLOUR_BOX
        }
        public InfoTableCell()
        {
            cell_type = ITCellType.IGCT_STRING;
            // Default cells are empty text with AliceBlue fill and border, margin 5, font size 12
            // and Arial.
            drawParam = new InfoTableCellDrawParam(Brushes.AliceBlue, Brushes.AliceBlue, 5, 12, new FontFamily("Arial"), FontWeights.Normal);
            str = "";
            box_colour = Brushes.Black;
        }
        public InfoTableCell(String text, InfoTableCellDrawParam draw_param)
        {
            cell_type = ITCellType.IGCT_STRING;
            // The parameters are cloned so later changes to the caller's object do not alter this
            // cell; a null text is stored as empty.
            drawParam = (InfoTableCellDrawParam)draw_param.clone();
            if (text == null) str = "";
            else str = (String)text.Clone();
            box_colour = Brushes.Black;
        }
        public InfoTableCell(SolidColorBrush boxColour, InfoTableCellDrawParam draw_param)
        {
            cell_type = ITCellType.IGCT_COLOUR_BOX;
            drawParam = (InfoTableCellDrawParam)draw_param.clone();
            // str is not assigned here and keeps its field initializer value of empty text.
            box_colour = boxColour.Clone();
        }
        public void drawCell(out Canvas c, double width = -1, double height = -1)
        {
            switch (cell_type)
            {
                case ITCellType.IGCT_STRING:
                    drawAsTextBlock(out c, str, width, height);
                    break;
                case ITCellType.IGCT_COLOUR_BOX:
                    drawAsColourBox(out c, width, height);
                    break;
                default:
                    drawAsTextBlock(out c, str, width, height);
                    break;
            }
        }
        public ITCellType CellType
        {
            get { return cell_type; }
        }
        public string Str
        {
            get { return str; }
        }
        public SolidColorBrush BoxColor
        {
            get { return box_colour; }
        }

        private ITCellType cell_type;
        private String str = "";
        private InfoTableCellDrawParam drawParam;
        private SolidColorBrush box_colour;

        private void drawAsTextBlock(out Canvas c, String text, double width = -1, double height = -1)
        {
            c = new Canvas();

            float fontSize = (float)drawParam.font_size;
            int MarginSize = drawParam.margin_size;
            Brush Interior = drawParam.interior;
            Brush Exterior = drawParam.exterior;
            FontFamily fontType = drawParam.font_type;
            FontWeight fontWeight = drawParam.font_weight;
            FontStyle fontStyle = drawParam.font_style;
            FontStretch fontStretch = drawParam.font_stretch;
            Brush Font_Color = new SolidColorBrush(drawParam.font_color);

            TextBlock tb = new TextBlock();
            tb.Text = text;
            tb.TextAlignment = TextAlignment.Center;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.TextWrapping = TextWrapping.Wrap;
            tb.FontSize = fontSize;
            tb.FontWeight = fontWeight;
            tb.FontStyle = fontStyle;
            tb.FontStretch = fontStretch;
            tb.FontFamily = fontType;
            tb.Foreground = Font_Color;

            // FormattedText measures the text with the same font settings as the TextBlock. Its
            // brush only serves the measurement; the visible colour comes from tb.Foreground.
            FormattedText ft = new FormattedText(text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(fontType, tb.FontStyle, fontWeight, tb.FontStretch), fontSize, Brushes.Black, VisualTreeHelper.GetDpi(c).PixelsPerDip);
            // With a fixed width, the measurement wraps at the width minus both margins, clamped
            // at zero, so ft.Height counts the wrapped lines; e.g. width 100 and margin 5 wrap at
            // 90.
            if (width != -1)
            {
                double w_width = width - MarginSize * 2;
                ft.MaxTextWidth = w_width > 0 ? w_width : 0;
            }

            // Auto width is the text width plus both margins. A fixed width gives the TextBlock
            // the full canvas width, so centred alignment places the text in the middle.
            tb.Width = (width != -1) ? width : ft.Width;
            c.Width = (width != -1) ? width : ft.Width + MarginSize * 2;
            c.Height = (height != -1) ? height : ft.Height + MarginSize * 2;
            // Centres the text block vertically by its measured height; e.g. canvas height 40 and
            // text height 16 put it at 12.
            Canvas.SetTop(tb, c.Height / 2 - ft.Height / 2);

            Border b = new Border();
            b.Width = c.Width;
            b.Height = c.Height;
            b.Background = Interior;
            b.BorderBrush = Exterior;
            b.BorderThickness = new Thickness(1.5);

            c.Children.Add(b);
            c.Children.Add(tb);
        }
        private void drawAsColourBox(out Canvas c, double width = -1, double height = -1)
        {
            c = new Canvas();

            int MarginSize = drawParam.margin_size;
            // The swatch side is taken from font_size, so with font size 12 and margin 5 an
            // auto-sized cell is 22 by 22.
            double boxSize = drawParam.font_size;
            Brush Interior = drawParam.interior;
            Brush Exterior = drawParam.exterior;

            c.Width = (width == -1) ? (boxSize + MarginSize * 2) : width;
            c.Height = (height == -1) ? (boxSize + MarginSize * 2) : height;

            Border b = new Border();
            b.Width = c.Width;
            b.Height = c.Height;
            b.Background = Interior;
            b.BorderBrush = Exterior;
            b.BorderThickness = new Thickness(1.5);

            Border inner_b = new Border();
            inner_b.HorizontalAlignment = HorizontalAlignment.Right;
            inner_b.VerticalAlignment = VerticalAlignment.Center;
            inner_b.Width = boxSize;
            inner_b.Height = boxSize;
            inner_b.Background = box_colour;
            inner_b.BorderBrush = Brushes.Black;
            inner_b.BorderThickness = new Thickness(1);
            // The swatch is centred by explicit canvas offsets; in the 22 by 22 example it sits at
            // left 5, top 5.
            Canvas.SetLeft(inner_b, c.Width / 2 - inner_b.Width / 2);
            Canvas.SetTop(inner_b, c.Height / 2 - inner_b.Height / 2);

            c.Children.Add(b);
            c.Children.Add(inner_b);
        }
    }
}
