// Stand-in for Aspose.Cells, a paid library: only the members XmlToExcel calls. NPOI writes the
// workbook as .xlsx; other formats are converted from that .xlsx by LibreOffice (headless), and
// TIFF, one frame per page, from its PDF by pdftoppm and tiffcp.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    /// <summary>
    /// There is no licence here: SetLicense finds none and changes nothing.
    /// </summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
        }
    }

    public class HtmlSaveOptions
    {
        public HtmlHiddenColDisplayType HiddenColDisplayType { get; set; }
        public System.Drawing.Imaging.ImageFormat ExportChartImageFormat { get; set; }
    }

    public enum HtmlHiddenColDisplayType { Hidden, Remove }

    public class Workbook
    {
        internal readonly XSSFWorkbook Book = new XSSFWorkbook();
        private readonly Dictionary<string, ICellStyle> _cellStyles = new Dictionary<string, ICellStyle>();
        private readonly Dictionary<string, IFont> _fonts = new Dictionary<string, IFont>();

        /// <summary>
        /// Starts with one sheet, as a new workbook does.
        /// </summary>
        public Workbook()
        {
            Worksheets = new WorksheetCollection(this);
            Worksheets.Add("Sheet1");
        }

        public WorksheetCollection Worksheets { get; private set; }

        /// <summary>
        /// The format follows the file's extension: .xlsx, .pdf, .htm/.html, .tif/.tiff, .txt (tab
        /// delimited), or one that LibreOffice converts to by its extension alone (.xls, .csv, .ods,
        /// .xlsm, .xltx, .xltm).
        /// </summary>
        public void Save(string fileName)
        {
            foreach (Worksheet worksheet in Worksheets)
            {
                worksheet.Charts.Render();
            }

            var extension = Path.GetExtension(fileName).ToLowerInvariant();
            if (extension == ".xlsx")
            {
                using (var stream = File.Create(fileName))
                {
                    Book.Write(stream, true);
                    WriteZeroAxisLimits(stream);
                }
                return;
            }

            var work = Path.Combine(Path.GetTempPath(), "XmlToExcel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            try
            {
                var xlsx = Path.Combine(work, Path.GetFileNameWithoutExtension(fileName) + ".xlsx");
                Save(xlsx);
                switch (extension)
                {
                    case ".tif":
                    case ".tiff":
                        // pdftoppm writes page-1.tif, page-2.tif, ... zero-padded, so they sort by name.
                        var prefix = Path.Combine(work, "page");
                        Run("pdftoppm", String.Format("-tiff -r 150 \"{0}\" \"{1}\"", ConvertWithLibreOffice(xlsx, "pdf"), prefix));
                        var pages = Directory.GetFiles(work, "page-*.tif").OrderBy(f => f, StringComparer.Ordinal);
                        Run("tiffcp", String.Join(" ", pages.Select(f => "\"" + f + "\"")) + " \"" + Path.GetFullPath(fileName) + "\"");
                        break;
                    case ".htm":
                    case ".html":
                        var html = ConvertWithLibreOffice(xlsx, "html");
                        var folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
                        // The page's images are written beside it and referenced by their names.
                        foreach (var file in Directory.GetFiles(work).Where(f => f != xlsx && f != html))
                        {
                            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
                        }
                        File.Copy(html, fileName, true);
                        break;
                    case ".txt":
                        // Tab-delimited text: LibreOffice's text filter with a tab separator.
                        File.Copy(ConvertWithLibreOffice(xlsx, "txt", ":Text - txt - csv (StarCalc):9,34,76"), fileName, true);
                        break;
                    case ".xml":
                        throw new NotSupportedException("Saving as " + extension + " is not supported");
                    default:
                        File.Copy(ConvertWithLibreOffice(xlsx, extension.TrimStart('.')), fileName, true);
                        break;
                }
            }
            finally
            {
                Directory.Delete(work, true);
            }
        }

        /// <summary>
        /// NPOI leaves out a double attribute of 0, but the chart schema needs an axis minimum's
        /// or maximum's val, so the charts' empty ones get val="0".
        /// </summary>
        private static void WriteZeroAxisLimits(Stream xlsx)
        {
            using (var package = new ZipArchive(xlsx, ZipArchiveMode.Update))
            {
                foreach (var entry in package.Entries.Where(e => e.FullName.StartsWith("xl/charts/")))
                {
                    using (var part = entry.Open())
                    {
                        var xml = new StreamReader(part).ReadToEnd();
                        var bytes = Encoding.UTF8.GetBytes(xml.Replace("<c:min/>", "<c:min val=\"0\"/>").Replace("<c:max/>", "<c:max val=\"0\"/>"));
                        part.SetLength(0);
                        part.Write(bytes, 0, bytes.Length);
                    }
                }
            }
        }

        /// <summary>
        /// LibreOffice's HTML export leaves out hidden columns and shows charts as images.
        /// </summary>
        public void Save(string fileName, HtmlSaveOptions saveOptions)
        {
            // saveOptions is ignored here, so this saves exactly as Save(fileName) does, whereas
            // Aspose.Cells applies the options' HiddenColDisplayType and ExportChartImageFormat to
            // the HTML it writes.
            Save(fileName);
        }

        private static string ConvertWithLibreOffice(string xlsx, string format, string filter = "")
        {
            var folder = Path.GetDirectoryName(xlsx);
            var profile = new Uri(Path.Combine(folder, "profile")).AbsoluteUri;
            Run("soffice", String.Format("-env:UserInstallation={0} --headless --convert-to \"{1}{4}\" --outdir \"{2}\" \"{3}\"", profile, format, folder, xlsx, filter));
            var result = Path.ChangeExtension(xlsx, format);
            if (!File.Exists(result))
            {
                throw new InvalidOperationException("LibreOffice did not convert " + xlsx + " to " + format);
            }
            return result;
        }

        private static void Run(string program, string arguments)
        {
            var startInfo = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(startInfo))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(String.Format("{0} failed ({1}): {2}", program, process.ExitCode, error.Result));
                }
            }
        }

        /// <summary>
        /// One NPOI style per distinct look, as a workbook holds a limited number of them.
        /// </summary>
        internal ICellStyle GetCellStyle(Style style)
        {
            var key = style.Key;
            ICellStyle cellStyle;
            if (_cellStyles.TryGetValue(key, out cellStyle)) return cellStyle;

            var xssfStyle = (XSSFCellStyle)Book.CreateCellStyle();
            xssfStyle.WrapText = style.IsTextWrapped;
            xssfStyle.SetFont(GetFont(style.Font));
            xssfStyle.DataFormat = (short)style.Number;
            xssfStyle.BorderLeft = style.Borders[BorderType.LeftBorder].BorderStyle;
            xssfStyle.BorderRight = style.Borders[BorderType.RightBorder].BorderStyle;
            xssfStyle.BorderTop = style.Borders[BorderType.TopBorder].BorderStyle;
            xssfStyle.BorderBottom = style.Borders[BorderType.BottomBorder].BorderStyle;
            if (style.Pattern == BackgroundType.Solid && !style.ForegroundColor.IsEmpty)
            {
                xssfStyle.FillPattern = FillPattern.SolidForeground;
                xssfStyle.SetFillForegroundColor(ToXssfColor(style.ForegroundColor));
            }
            xssfStyle.Alignment = ToHorizontalAlignment(style.HorizontalAlignment);
            xssfStyle.VerticalAlignment = ToVerticalAlignment(style.VerticalAlignment);
            xssfStyle.Rotation = (short)style.RotationAngle;
            _cellStyles[key] = xssfStyle;
            return xssfStyle;
        }

        private IFont GetFont(Font font)
        {
            var key = font.Key;
            IFont result;
            if (_fonts.TryGetValue(key, out result)) return result;

            var xssfFont = (XSSFFont)Book.CreateFont();
            xssfFont.IsBold = font.IsBold;
            xssfFont.FontHeightInPoints = font.Size;
            if (!font.Color.IsEmpty) xssfFont.SetColor(ToXssfColor(font.Color));
            _fonts[key] = xssfFont;
            return xssfFont;
        }

        internal static XSSFColor ToXssfColor(Color color)
        {
            var result = new XSSFColor();
            result.SetRgb(new[] { color.R, color.G, color.B });
            return result;
        }

        private static HorizontalAlignment ToHorizontalAlignment(TextAlignmentType alignment)
        {
            switch (alignment)
            {
                case TextAlignmentType.Left: return HorizontalAlignment.Left;
                case TextAlignmentType.Center: return HorizontalAlignment.Center;
                case TextAlignmentType.Right: return HorizontalAlignment.Right;
                default: return HorizontalAlignment.General;
            }
        }

        private static VerticalAlignment ToVerticalAlignment(TextAlignmentType alignment)
        {
            switch (alignment)
            {
                case TextAlignmentType.Top: return VerticalAlignment.Top;
                case TextAlignmentType.Center: return VerticalAlignment.Center;
                default: return VerticalAlignment.Bottom;
            }
        }
    }

    public class WorksheetCollection : IEnumerable
    {
        private readonly Workbook _workbook;
        private readonly List<Worksheet> _worksheets = new List<Worksheet>();

        internal WorksheetCollection(Workbook workbook)
        {
            _workbook = workbook;
        }

        public int Count
        {
            get { return _worksheets.Count; }
        }

        public Worksheet this[int index]
        {
            get { return _worksheets[index]; }
        }

        public Worksheet Add(string sheetName)
        {
            var worksheet = new Worksheet(_workbook, (XSSFSheet)_workbook.Book.CreateSheet(sheetName));
            _worksheets.Add(worksheet);
            return worksheet;
        }

        public IEnumerator GetEnumerator()
        {
            return _worksheets.GetEnumerator();
        }
    }
}
