// Stand-in for Aspose.Cells (see Workbook.cs): cell styles, applied through NPOI cell styles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    [Flags]
    public enum BorderType { LeftBorder = 1, RightBorder = 2, TopBorder = 4, BottomBorder = 8 }

    /// <summary>
    /// Only three border styles exist in this stub; Aspose.Cells also defines others, such as
    /// Medium, Thick, Dashed and Double.
    /// </summary>
    public enum CellBorderType { None, Thin, Dotted }

    public enum TextAlignmentType { General, Left, Center, Right, Top, Bottom }

    public enum BackgroundType { None, Solid }

    public enum PlacementType { FreeFloating, Move, MoveAndSize }

    public class Style
    {
        public Style()
        {
            Font = new Font();
            Borders = new BorderCollection();
        }

        public bool IsTextWrapped { get; set; }
        public Font Font { get; private set; }
        /// <summary>A built-in number format, e.g. 11 for 0.00E+00.</summary>
        public int Number { get; set; }
        public BorderCollection Borders { get; private set; }
        public BackgroundType Pattern { get; set; }
        public Color ForegroundColor { get; set; }
        public TextAlignmentType VerticalAlignment { get; set; }
        public TextAlignmentType HorizontalAlignment { get; set; }
        public int RotationAngle { get; set; }

        internal Style Clone()
        {
            var clone = (Style)MemberwiseClone();
            clone.Font = Font.Clone();
            clone.Borders = Borders.Clone();
            return clone;
        }

        internal string Key
        {
            get
            {
                return String.Join("|", IsTextWrapped, Font.Key, Number, Borders.Key, Pattern, ForegroundColor.ToArgb(),
                                   VerticalAlignment, HorizontalAlignment, RotationAngle);
            }
        }
    }

    /// <summary>
    /// A cell's font, or a chart title's.
    /// </summary>
    public class Font
    {
        public Font()
        {
            Size = 11;
        }

        public bool IsBold { get; set; }
        public Color Color { get; set; }
        public int Size { get; set; }

        internal Font Clone()
        {
            return (Font)MemberwiseClone();
        }

        internal string Key
        {
            get { return String.Join("/", IsBold, Color.IsEmpty ? "" : Color.ToArgb().ToString(), Size); }
        }
    }

    public class BorderCollection
    {
        private Dictionary<BorderType, Border> _borders = new Dictionary<BorderType, Border>();

        public Border this[BorderType borderType]
        {
            get
            {
                Border border;
                if (!_borders.TryGetValue(borderType, out border))
                {
                    border = new Border();
                    _borders[borderType] = border;
                }
                return border;
            }
        }

        internal BorderCollection Clone()
        {
            return new BorderCollection { _borders = _borders.ToDictionary(b => b.Key, b => new Border { LineStyle = b.Value.LineStyle }) };
        }

        internal string Key
        {
            get { return String.Join("/", _borders.OrderBy(b => b.Key).Select(b => b.Key + "=" + b.Value.LineStyle)); }
        }
    }

    public class Border
    {
        public CellBorderType LineStyle { get; set; }

        internal BorderStyle BorderStyle
        {
            get
            {
                switch (LineStyle)
                {
                    case CellBorderType.Thin: return BorderStyle.Thin;
                    case CellBorderType.Dotted: return BorderStyle.Dotted;
                    default: return BorderStyle.None;
                }
            }
        }
    }
}
