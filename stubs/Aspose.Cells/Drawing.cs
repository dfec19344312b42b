// Stand-in for Aspose.Cells (see Workbook.cs): series lines and cell shapes, drawn by NPOI.
using System.Collections.Generic;
using System.Drawing;
using NPOI.OpenXmlFormats.Dml;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells.Drawing
{
    public enum LineType { Solid, Dash, Dot, DashDot, DashDotDot, DarkGray = 6, MediumGray, LightGray }

    public enum AutoShapeType { Rectangle, Oval, Diamond, Triangle }

    /// <summary>
    /// A chart series' line.
    /// </summary>
    public class Line
    {
        public Line()
        {
            IsVisible = true;
        }

        public LineType Style { get; set; }
        public bool IsVisible { get; set; }
        public double WeightPt { get; set; }
        public Color Color { get; set; }
    }

    public class ShapeCollection
    {
        private const int EmuPerPixel = 9525;
        private static readonly Dictionary<AutoShapeType, ST_ShapeType> Geometries = new Dictionary<AutoShapeType, ST_ShapeType>
        {
            { AutoShapeType.Rectangle, ST_ShapeType.rect },
            { AutoShapeType.Oval, ST_ShapeType.ellipse },
            { AutoShapeType.Diamond, ST_ShapeType.diamond },
            { AutoShapeType.Triangle, ST_ShapeType.triangle }
        };

        private readonly Worksheet _worksheet;

        internal ShapeCollection(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        /// <summary>
        /// Top, left, height and width are in pixels, from the cell's top left corner.
        /// </summary>
        public Shape AddAutoShape(AutoShapeType type, int upperLeftRow, int top, int upperLeftColumn, int left, int height, int width)
        {
            var drawing = (XSSFDrawing)_worksheet.Sheet.CreateDrawingPatriarch();
            var anchor = new XSSFClientAnchor(left * EmuPerPixel, top * EmuPerPixel, (left + width) * EmuPerPixel, (top + height) * EmuPerPixel,
                                              upperLeftColumn, upperLeftRow, upperLeftColumn, upperLeftRow);
            var shape = drawing.CreateSimpleShape(anchor);
            shape.GetCTShape().spPr.prstGeom.prst = Geometries[type];
            return new Shape(shape, anchor);
        }
    }

    public class Shape
    {
        private readonly XSSFClientAnchor _anchor;

        internal Shape(XSSFSimpleShape shape, XSSFClientAnchor anchor)
        {
            _anchor = anchor;
            FillFormat = new FillFormat(shape);
            LineFormat = new LineFormat(shape);
        }

        public FillFormat FillFormat { get; private set; }
        public LineFormat LineFormat { get; private set; }

        /// <summary>
        /// In this stub, Placement and the ForeColor properties of FillFormat and LineFormat can
        /// only be set; in Aspose.Cells they can also be read.
        /// </summary>
        public PlacementType Placement
        {
            set
            {
                _anchor.AnchorType = value == PlacementType.FreeFloating ? AnchorType.DontMoveAndResize
                    : value == PlacementType.Move ? AnchorType.MoveDontResize : AnchorType.MoveAndResize;
            }
        }
    }

    public class FillFormat
    {
        private readonly XSSFSimpleShape _shape;

        internal FillFormat(XSSFSimpleShape shape)
        {
            _shape = shape;
        }

        public Color ForeColor
        {
            set { _shape.SetFillColor(value.R, value.G, value.B); }
        }
    }

    public class LineFormat
    {
        private readonly XSSFSimpleShape _shape;

        internal LineFormat(XSSFSimpleShape shape)
        {
            _shape = shape;
        }

        public Color ForeColor
        {
            set { _shape.SetLineStyleColor(value.R, value.G, value.B); }
        }
    }
}
