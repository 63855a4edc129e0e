// Stand-in for Telerik UI for WPF documents (RadDocument model and its PDF export, compile-only): the
// document, layout and export types and members the client's PDF reports (PDFExportMethodes*) use.
// The model keeps its blocks and text; it is not laid out, and no PDF is written here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;

namespace Telerik.Windows.Documents.UI
{
    public enum PrintMode
    {
        LegacyMode
    }
}

namespace Telerik.Windows.Documents.Layout
{
    public static class FormattingSymbolLayoutBox
    {
        public const string LINE_BREAK = "\n";
    }

    public enum RadTextAlignment
    {
        Left,
        Center,
        Right
    }

    public enum RadVerticalAlignment
    {
        Undefined,
        Top
    }

    public struct Padding
    {
        /// <summary>
        /// The four values are dropped, so this stub keeps no padding, unlike Telerik's Padding.
        /// </summary>
        public Padding(int left, int top, int right, int bottom)
        {
        }
    }
}

namespace Telerik.Windows.Documents.Model
{
    public class RadDocument
    {
        public List<Section> Sections { get; } = new List<Section>();
    }

    public class Section
    {
        public List<Block> Blocks { get; } = new List<Block>();
        public int HeaderTopMargin { get; set; }
    }

    public abstract class Block
    {
    }

    public abstract class Inline
    {
    }

    public class Paragraph : Block
    {
        public List<Inline> Inlines { get; } = new List<Inline>();
        public RadTextAlignment TextAlignment { get; set; }
    }

    public class Span : Inline
    {
        public Span()
        {
        }

        public Span(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public FontFamily FontFamily { get; set; }
        public double FontSize { get; set; }
        public FontWeight FontWeight { get; set; }
        public Color ForeColor { get; set; }
    }

    public class InlineUIContainer : Inline
    {
        public UIElement UiElement { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class ImageInline : Inline
    {
        public Uri UriSource { get; set; }
    }

    public enum BorderStyle
    {
        None,
        Single
    }

    public class Border
    {
        /// <summary>
        /// Thickness, style and color are dropped here, as TableBorders, TableCellBorders and
        /// TableWidthUnit also drop their arguments; Telerik's types keep them.
        /// </summary>
        public Border(float thickness, BorderStyle style, Color color)
        {
        }
    }

    public class TableBorders
    {
        public TableBorders(Border all)
        {
        }
    }

    public class TableCellBorders
    {
        public TableCellBorders(Border all)
        {
        }
    }

    public class TableWidthUnit
    {
        public TableWidthUnit(float value)
        {
        }
    }

    public class Table : Block
    {
        public TableBorders Borders { get; set; }
        public List<TableRow> Rows { get; } = new List<TableRow>();
    }

    public class TableRow
    {
        public List<TableCell> Cells { get; } = new List<TableCell>();
        public double Height { get; set; }
    }

    public class TableCell
    {
        public List<Block> Blocks { get; } = new List<Block>();
        public TableCellBorders Borders { get; set; }
        public Color Background { get; set; }
        public int ColumnSpan { get; set; }
        public Padding Padding { get; set; }
        public TableWidthUnit PreferredWidth { get; set; }
        public RadTextAlignment TextAlignment { get; set; }
        public RadVerticalAlignment VerticalAlignment { get; set; }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Pdf
{
    using Telerik.Windows.Documents.Model;

    public enum PdfInlineUIContainersExportMode
    {
        ExportAllHorizontally
    }

    public class PdfExportSettings
    {
        public PdfInlineUIContainersExportMode InlineUIContainersExportMode { get; set; }
        public PdfInlineUIContainersExportMode FloatingUIContainersExportMode { get; set; }
    }

    public class PdfFormatProvider
    {
        public PdfExportSettings ExportSettings { get; set; } = new PdfExportSettings();

        public void Export(RadDocument document, Stream output)
        {
            // Always throws in this stub; Telerik's PdfFormatProvider writes the document to the
            // stream as PDF.
            throw new NotSupportedException("The Telerik stand-in does not write PDF.");
        }
    }
}
