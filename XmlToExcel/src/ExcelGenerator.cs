/*
 * Builds an Aspose.Cells workbook from a FileStructureInfo, filling one worksheet per sheet entry
 * by handing each element to a processor picked by its runtime type. A fresh ExportContext per
 * sheet carries the running row, column and height values that the processors and this loop read
 * and update in turn. Floated elements are placed beside the previous element, and the others are
 * stacked below it. For HTML formats the saved files are then rewritten on disk.
 */
using System;
using System.Linq;
using XmlToExcel.ElementProcessors;
using XmlToExcel.ObjectModel;
using Aspose.Cells;
using System.IO;
using System.Text.RegularExpressions;

namespace XmlToExcel
{
  internal class ExcelGenerator
  {

    private const double STANDARDWIDTH = 8.4;
    private const double STANDARDHEIGHT = 15;

    /// <summary>
    /// Runs once before the first use of the class, loading the license from a file named
    /// Aspose.Cells.lic.
    /// </summary>
    static ExcelGenerator()
    {
      License license = new License();
      license.SetLicense("Aspose.Cells.lic");
    }

    internal void GenerateExcelFile(FileStructureInfo fileInfo, string filePath, FileSaveFormat saveFormat)
    {
      HelperUtilities.ValidateNotNull(fileInfo, "fileInfo");
      HelperUtilities.ValidateStringNotNullAndNotEmpty(filePath, "filePath");

      Workbook book = new Workbook();
      for (int i = 0; i < fileInfo.Sheets.Count; i++)
      {
        WorksheetInfo sheet = fileInfo.Sheets[i];
        ExportContext exportContext = new ExportContext();
        Worksheet worksheet = null;
        // Reuses worksheets the new workbook already holds and adds only the ones still missing.
        if (i < book.Worksheets.Count)
          worksheet = book.Worksheets[i];
        else
          worksheet = book.Worksheets.Add(sheet.WorksheetName);

        if (!string.IsNullOrEmpty(sheet.WorksheetName))
          worksheet.Name = sheet.WorksheetName;

        worksheet.Cells.StandardWidth = STANDARDWIDTH;
        worksheet.Cells.StandardHeight = STANDARDHEIGHT;

        SetContextMetaData(sheet, exportContext);
        exportContext.FileSaveFormat = saveFormat;
        int rowSpacingBeforeNext = 0;

        foreach (ElementInfo element in sheet.Elements)
        {
          // A floated element goes back to the previous element's start row and moves right, e.g.
          // start row 4 with end column 6 and spacing 2 places it at row 4, column 8. Its
          // RowSpacingAfter is held until the next non-floated element.
          if (element.IsFloated)
          {
            exportContext.CurrentCellRow = exportContext.LastElementStartRow;
            exportContext.LastElementEndColumn += element.FloatObjectSpacing;
            rowSpacingBeforeNext = element.RowSpacingAfter;
          }
          else
          {
            // A non-floated element adds its own spacing plus any spacing held back from a floated
            // one, and resets the column and height so the processor can set them.
            exportContext.CurrentCellRow += element.RowSpacingBefore;
            exportContext.CurrentCellRow += rowSpacingBeforeNext;
            rowSpacingBeforeNext = 0;
            exportContext.LastElementEndColumn = 0;
            exportContext.CurrentElementSetHeight = 0;
          }

          if (element is GroupTableInfo)
            ElementProcessorsProvider.GetGroupTableProcessor().GenerateOutputElement(worksheet, exportContext, element);
          else if (element is ScatterXYChartInfo)
            ElementProcessorsProvider.GetScatterXYChartElementProcessor().GenerateOutputElement(worksheet, exportContext, element);
          else if (element is TextInfo)
            ElementProcessorsProvider.GetTextElementProcessor().GenerateOutputElement(worksheet, exportContext, element);

          // The processor is expected to set LastElementStartRow and CurrentElementSetHeight. For
          // example, start row 4 and height 10 give row 14, and a RowSpacingAfter of 2 then gives
          // 16.
          exportContext.CurrentCellRow = exportContext.LastElementStartRow + exportContext.CurrentElementSetHeight;
          if (!element.IsFloated)
            exportContext.CurrentCellRow += element.RowSpacingAfter;
        }

        // Narrows the HiddenColumnsCount columns right after MaxCurrentCellColumn, then shortens
        // the rows between the content's end and MaxCurrentCellRowHidden.
        if (exportContext.MaxCurrentCellRowHidden > 0)
        {
          // Hide columns
          for(int j = 1; j <= exportContext.HiddenColumnsCount; j++)
          {
            worksheet.Cells.Columns[exportContext.MaxCurrentCellColumn + j].Width = Constants.HIDDENCOLUMNWIDTH;
          }
          // Hide rows
          int rowSpacingAfter = sheet.Elements[sheet.Elements.Count - 1].RowSpacingAfter;
          // The last element's trailing spacing is excluded. For example, CurrentCellRow 20,
          // MaxCurrentCellRowHidden 30 and spacing 2 shorten rows 19 to 27.
          for (int row = exportContext.CurrentCellRow - 1; row < exportContext.MaxCurrentCellRowHidden - rowSpacingAfter; row++)
          {
            worksheet.Cells.Rows[row].Height = Constants.HIDDENROWHEIGHT;
          }
        }

        foreach (int column in exportContext.AutoFitColumns)
          worksheet.AutoFitColumn(column);

        foreach (int row in exportContext.AutoFitRows)
          worksheet.AutoFitRow(row);
      }

      // Both HTML variants drop hidden columns and export charts as PNG, then the written files
      // are edited in place.
      if (saveFormat == FileSaveFormat.Html || saveFormat == FileSaveFormat.Html_ShapesAsText)
      {
        HtmlSaveOptions options = new HtmlSaveOptions();
        options.HiddenColDisplayType = HtmlHiddenColDisplayType.Remove;
        options.ExportChartImageFormat = System.Drawing.Imaging.ImageFormat.Png;
        book.Save(filePath, options);

        FixHtmlOutput(filePath);
      }
      else
      {
        book.Save(filePath);
      }
    }

    private string FixHalfPt(string fileContents)
    {
      // A half point width, ".5pt" or "0.5pt", becomes "1pt"; wider ones such as "1.5pt" or
      // "10.5pt" stay as they are.
      return Regex.Replace(fileContents, @"(?<!\d)0?\.5pt", "1pt");
    }

    private string FixExtraCol(string fileContents)
    {
      // Only this exact markup is removed; any difference in attributes or spacing leaves it in
      // place.
      return fileContents.Replace("<td colspan=18 height=20 style='mso-ignore:colspan;height:15pt'></td>", "");
    }

    private void FixHtmlFile(string filePath)
    {
      string fileContents = File.ReadAllText(filePath);
      // The main page gets both edits, while the stylesheet only gets the width edit.
      fileContents = FixExtraCol(FixHalfPt(fileContents));
      File.WriteAllText(filePath, fileContents);
    }

    private void FixCssFile(string filePath)
    {
      string fileContents = File.ReadAllText(filePath);
      fileContents = FixHalfPt(fileContents);
      File.WriteAllText(filePath, fileContents);
    }

    private void FixHtmlOutput(string filePath)
    {
      FixHtmlFile(filePath);

      string filename = Path.GetFileNameWithoutExtension(filePath);
      string dir = Path.GetDirectoryName(filePath);

      // The companion folder is "<name>_files" beside the output. If it does not exist, only the
      // main file is changed.
      string fullName = Path.Combine(dir, String.Format("{0}_files", filename));
      if (System.IO.Directory.Exists(fullName))
      {
        string cssOutput = Path.Combine(fullName, "stylesheet.css");
        if (System.IO.File.Exists(cssOutput))
        {
          FixCssFile(cssOutput);
        }

        var htmlPages = System.IO.Directory.GetFiles(fullName, "*.htm");
        foreach (string htmlPage in htmlPages)
        {
          FixHtmlFile(htmlPage);
        }
      }
    }

    /// <summary>
    /// Runs before any element is placed, so the sheet's widest column is offset by the context's
    /// starting LastElementEndColumn.
    /// </summary>
    private void SetContextMetaData(WorksheetInfo sheet, ExportContext exportContext)
    {
      int maxColumn = HelperUtilities.GetMaxColumn(sheet);
      exportContext.MaxCurrentCellColumn = exportContext.LastElementEndColumn + maxColumn;
    }
  }
}
