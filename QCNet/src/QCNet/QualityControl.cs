/*
 * Exposes quality-control configuration and reporting for an assay protocol to COM callers.
 * Configure loads the protocol's QC settings (from XML, or defaults when empty), shows a modal
 * settings window owned by a native window handle, and writes the edited settings back. Reporting
 * reads five expression slots from the settings and evaluates each filled slot against the .ars
 * files in the protocol's results folder, ordered by file write time. It then builds one XML
 * report and converts it to the configured file format. CreateReportAndStoreObservations reports
 * failures through ErrorMessage and an empty string, but its security check runs outside the try
 * block and still throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Interop;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using QCGraph.Utility;
using QCNet.Utility;
using XmlToExcel;

namespace QCNet
{
	[ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("7C47A1D7-5C30-4e95-98DA-BD63B46E5237")]
	public class QualityControl
	{
		public bool Configure(Object hWndParent, MASSDATALib.AssayProtocol assayProtocol)
		{
			// The handle must arrive as a boxed int, because it is later cast straight to IntPtr
			// to set the window owner.
			if (hWndParent == null)
			{
				throw new ArgumentNullException("hWndParent not set");
			}
			if (!(hWndParent is int))
			{
				throw new ArgumentException("hWndParent not expected type");
			}

			CheckSecurityManagerSetInAssayProtocol(assayProtocol);

			QCConfig config = CreateQCConfig(assayProtocol.QCConfig);
			Dictionary<byte, string> matrixNames = GetMatrixNames(assayProtocol);
			Dictionary<string, string> expressionHelpers = GetExpressionHelpers(assayProtocol);

			// Add the expressions that are not found to the helpers list
			foreach (string expression in GetOrderedExpressions(config))
			{
				if (!string.IsNullOrEmpty(expression) && expressionHelpers.All(x => x.Key != expression))
				{
					expressionHelpers.Add(expression, expression);
				}
			}

			// Matrix numbers are 1-based keys into matrixNames, so a number beyond the count falls
			// back to the first matrix.
			if (config.Chart.Matrix > matrixNames.Count)
			{
				config.Chart.Matrix = 1;
			}

			// A default config leaves SD at 0, so it is replaced with 3 before the window sees it.
			if (config.Chart.SD == 0)
			{
				config.Chart.SD = 3;
			}

			var configWindow = new QCNet.WindowConfigure
			                   	{
			                   		UseQC = assayProtocol.UseQC,
			                   		Config = config,
			                   		ResultsFolder = GetResultsFolder(assayProtocol),
			                   		MatrixNames = matrixNames,
			                   		ExpressionHelpers = expressionHelpers
			                   	};

			// Open as modal from C++
			var wih = new WindowInteropHelper(configWindow)
			          	{
			          		Owner = (IntPtr) (int) hWndParent
			          	};
			// ShowDialog returns bool?, and a null result counts as cancel, the same as false.
			bool result = configWindow.ShowDialog() == true;
			if (result)
			{
				assayProtocol.UseQC = configWindow.UseQC;

				// The edited settings are stored back as namespace-free XML, the same form that
				// CreateQCConfig reads.
				string configXml = XmlStringSerializer.SerializeStringNoNamespace(typeof (QCConfig), configWindow.Config);
				assayProtocol.QCConfig = configXml;
			}
			return result;
		}

		private static void CheckSecurityManagerSetInAssayProtocol(MASSDATALib.AssayProtocol assayProtocol)
		{
			var mantaPreferences = new MADMINLib.MantaPreferences();
			// The protocol needs a SecurityManager only when security is enabled, and
			// GetResultsFolder passes it on to path expansion.
			if (mantaPreferences.UseSecurity)
			{
				if (assayProtocol.SecurityManager == null)
				{
					throw new NullReferenceException("SecurityManager not set in AssayProtocol");
				}
			}
		}

		private Dictionary<string, string> GetExpressionHelpers(MASSDATALib.AssayProtocol assayProtocol)
		{
			var expressionHelpers = MantaExpressions.GetExpressionHelpers(assayProtocol);

			var expressionHelpersDict = new Dictionary<string, string>();
			foreach (Tuple<string, string> expressionHelper in expressionHelpers)
			{
				// Dictionary.Add throws if two helpers share the same Item1.
				expressionHelpersDict.Add(expressionHelper.Item1, expressionHelper.Item2);
			}
			return expressionHelpersDict;
		}

		private Dictionary<byte, string> GetMatrixNames(MASSDATALib.AssayProtocol assayProtocol)
		{
			var matrixNames = new Dictionary<byte, string>();
			byte matrix = 1;
			foreach (string matrixName in MantaMatrices.GetMatrixNames(assayProtocol))
			{
				// Keys are assigned 1, 2, 3… in the order the names are returned, which matches
				// the 1-based matrix numbers stored in the config.
				matrixNames.Add(matrix++, matrixName);
			}
			return matrixNames;
		}

		private QCConfig CreateQCConfig(string config)
		{
			QCConfig qc;
			// Null or empty XML yields the default chart: expression "Control1", format xls,
			// matrix 1, Levey-Jennings type, with no further slots filled.
			if (string.IsNullOrEmpty(config))
			{
				qc = new QCConfig
				     	{
				     		Chart =
				     			new QCConfigChart
				     				{
				     					Expression = "Control1",
				     					Format = "xls",
				     					Matrix = 1,
				     					Type = "Levey-Jennings"	// LJ
				     				}
				     	};
			}
			else
			{
				// If the XML deserializes to something other than QCConfig, `as` returns null, and
				// later uses of config.Chart then throw.
				qc = XmlStringSerializer.DeserializeString(config, typeof (QCConfig)) as QCConfig;
			}
			return qc;
		}

		public string GetQCReportExtension(MASSDATALib.AssayProtocol assayProtocol)
		{
			// Any failure, including unreadable XML or a null config, yields an empty extension
			// instead of an exception.
			try
			{
				QCConfig config = CreateQCConfig(assayProtocol.QCConfig);
				return config.Chart.Format;
			}
			catch (Exception)
			{
				return "";
			}
		}

		public string CreateReportFromAssayProtocol(MASSDATALib.AssayProtocol assayProtocol)
		{
			// With no results object, the report is built but no observations are stored.
			return CreateReportAndStoreObservations(assayProtocol, null);
		}

		public string CreateReportAndStoreObservations(MASSDATALib.AssayProtocol assayProtocol, MASSDATALib.AssayResults assayResults)
		{
			CheckSecurityManagerSetInAssayProtocol(assayProtocol);

			// ErrorMessage is cleared here, so after the call it describes only this run's
			// failure.
			ErrorMessage = "";
			try
			{
				if (!assayProtocol.UseQC)
				{
					throw new ArgumentException("QC not configured with this protocol");
				}

				QCConfig config = CreateQCConfig(assayProtocol.QCConfig);
				string resultsFolder = GetResultsFolder(assayProtocol);
				string[] filePaths;
				// When this returns false, ErrorMessage is already set, and control falls through
				// to the final empty return.
				if (GetResultFilesToProcess(resultsFolder, out filePaths))
				{
					List<double[]> validObservationResults;
					// CreateReport clears ErrorMessage again, then fills validObservationResults
					// with one array per filled slot.
					string chartPath = CreateReport(config, filePaths, out validObservationResults);

					if (assayResults != null)
					{
						StoreQCResultsInAssayResults(assayResults, validObservationResults);
					}

					return chartPath;
				}
			}
			catch (Exception exc)
			{
				ErrorMessage = exc.Message;
				return "";
			}
			return "";
		}

		internal void StoreQCResultsInAssayResults(MASSDATALib.AssayResults assayResults, List<double[]> validObservationResults)
		{
			// Index i is the position in the list, not the slot number; if slots 1 and 3 are
			// filled, they are stored as observations 0 and 1.
			int numObservations = validObservationResults.Count();
			// The results object is sized first, and values are then added to each observation
			// index.
			assayResults.InitQCObservations(numObservations);
			for (int i = 0; i < numObservations; i++)
			{
				double[] observationResults = validObservationResults[i];
				foreach (double observationResult in observationResults)
				{
					assayResults.AddQCObservation(i, observationResult);
				}
			}
		}

		internal bool GetResultFilesToProcess(string resultsFolder, out string[] filePaths)
		{
			if (!Directory.Exists(resultsFolder))
			{
				ErrorMessage = string.Format("Results folder could not be found at {0}", resultsFolder);
				// The out array is set to empty on every false return; in the no-files case,
				// GetFiles already returned an empty array.
				filePaths = new string[] {};
				return false;
			}
			// Only the folder's top level is searched.
			filePaths = Directory.GetFiles(resultsFolder, "*.ars");
			if (filePaths.Length == 0)
			{
				ErrorMessage = string.Format("There are no results files to process at {0}", resultsFolder);
				return false;
			}
			return true;
		}

		internal static string GetResultsFolder(MASSDATALib.AssayProtocol assayProtocol)
		{
			var mantaPaths = new MADMINLib.MantaPaths();
			mantaPaths.SecurityManager = assayProtocol.SecurityManager;

			string path = "";
			// The results directory spec is expanded with the protocol name, and the result is
			// written into path by reference.
			mantaPaths.ExpandFilePathMacro(assayProtocol.ResultsDirSpec, "", assayProtocol.Name, false, ref path);
			return path;
		}

		internal string CreateReportChart(QCConfig config, EvaluationResult[] observations)
		{
			NumObservationsProcessed = 0;
			// GetTempFileName creates an empty file to reserve a unique name; deleting it frees
			// the name so the .xml variant can be written.
			string tempPath = Path.GetTempFileName();
			File.Delete(tempPath);
			string tempXmlFile = Path.ChangeExtension(tempPath, "xml");

			// The title comes only from the first slot's description.
			string graphTitle = config.Chart.ObservationDescription;
			switch (config.Chart.Type)
			{
				case "LJ":
				case "Levey-Jennings":
					QCReportGenerator.CreateLeveyJenningsReportXml(tempXmlFile, graphTitle, observations);
					break;
				case "CU":
				case "CUSUM":
					bool twoSided = true;
					const double reference = 0.0;
					// The CUSUM report is drawn two-sided with a zero reference.
					QCReportGenerator.CreateCusumReportXml(tempXmlFile, graphTitle, twoSided, reference, 3,
					                                       observations);
					break;
				case "Observations":
					QCReportGenerator.CreateObservationTable(tempXmlFile, graphTitle, observations);
					break;
				default:
					// An unknown type returns null with ErrorMessage set, and
					// NumObservationsProcessed stays 0.
					ErrorMessage = string.Format("Chart type {0} is not currently supported.", config.Chart.Type);
					return null;
			}

			string tempXlsFile;
			if (string.IsNullOrEmpty(OutputFilePath))
			{
				tempXlsFile = Path.GetTempFileName();
				File.Delete(tempXlsFile);
			}
			else
			{
				tempXlsFile = OutputFilePath;
			}
			// The extension is replaced even on a caller-supplied path; for example,
			// "C:\qc\report.dat" with format "pdf" becomes "C:\qc\report.pdf", which is the path
			// returned.
			tempXlsFile = Path.ChangeExtension(tempXlsFile, config.Chart.Format);
			XmlToExcelManager.Convert(tempXmlFile, tempXlsFile, GetFileSaveFormat(config.Chart.Format));
			File.Delete(tempXmlFile);

			// The count is set only after conversion succeeds.
			NumObservationsProcessed = observations.Length;

			return tempXlsFile;
		}

		/// <summary>
		/// When set, output goes to this path, with its extension changed to the chart format;
		/// otherwise a temporary file name is used.
		/// </summary>
		public string OutputFilePath
		{
			get;
			set;
		}

		/// <summary>
		/// Holds the number of evaluations charted in the last report; for multi-slot reports it is
		/// the largest count among the slots.
		/// </summary>
		public int NumObservationsProcessed
		{
			get;
			set;
		}

		public string CreateReportOnly(QCConfig config, string[] arsFileNames)
		{
			List<double[]> validObservationsResults;
			return CreateReport(config, arsFileNames, out validObservationsResults);
		}

		internal string CreateReport(QCConfig config, string[] arsFileNames, out List<double[]> validObservationsResults)
		{
			ErrorMessage = "";

			// A slot with an expression but matrix 0 throws here, inside AddIfSpecified.
			List<Tuple<int, string, int>> observationsToTake = GetObservationsToTake(config);
			if (observationsToTake.Count == 0)
			{
				throw new ArgumentException("No observations expressions provided.");
			}

			validObservationsResults = new List<double[]>();
			// The list is created here and filled in place by the call, which is how the out
			// parameter gets its content.
			return CreateReportChart(config, arsFileNames, observationsToTake, validObservationsResults);
		}

		private string CreateReportChart(QCConfig config, string[] arsFileNames,
		                                 List<Tuple<int, string, int>> observationsToTake,
		                                 List<double[]> validObservationsResults)
		{
			var elements = new List<IEnumerable<XElement>>();

			NumObservationsProcessed = 0;
			foreach (Tuple<int, string, int> observationToTake in observationsToTake)
			{
				int qcNum = observationToTake.Item1;
				string expression = observationToTake.Item2;
				int matrix = observationToTake.Item3;

				double[] validResults;
				// Each returned array is oldest-file-first, and includes failed evaluations as
				// well as valid ones.
				EvaluationResult[] evaluations = GetResultsForObservation(arsFileNames, expression,
				                                                          matrix,
				                                                          out validResults);
				// If one slot yields 12 evaluations and another 9, the count ends at 12.
				if (evaluations.Length > NumObservationsProcessed)
				{
					NumObservationsProcessed = evaluations.Length;
				}

				// validResults holds only successful values, so it can be shorter than
				// evaluations.
				validObservationsResults.Add(validResults);				
				elements.Add(CreateReportChartElement(config, evaluations, qcNum));
			}
			// The root Report element holds each slot's chart elements in slot order.
			var xDoc = new XDocument(new XElement("Report", elements));
			return ExportReport(config, xDoc);
		}

		private string ExportReport(QCConfig config, XDocument xDoc)
		{
			string tempPath;
			try
			{
				tempPath = Path.GetTempFileName();
			}
			catch (Exception)
			{
				// GetTempFileName throws when it cannot create a file; the user sees a warning
				// naming the temp folder, and the exception still propagates.
				System.Windows.Forms.MessageBox.Show(
					string.Format(
						"Cannot create temporary file (too many temporary files already).  Please delete redundant files in the folder:" +
						"\r\n\r\n{0}\r\n\r\nand try again", Path.GetTempPath()),
					"Error", System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Warning);
				throw;
			}
			// Only the unique name is needed; the placeholder file is removed so the .xml name is
			// free.
			File.Delete(tempPath);

			string tempXmlFile = Path.ChangeExtension(tempPath, "xml");
			xDoc.Save(tempXmlFile);

			string tempXlsFile;
			if (string.IsNullOrEmpty(OutputFilePath))
			{
				tempXlsFile = Path.GetTempFileName();
				File.Delete(tempXlsFile);
			}
			else
			{
				tempXlsFile = OutputFilePath;
			}
			// The same extension replacement applies as above, so the returned path always ends in
			// the configured format.
			tempXlsFile = Path.ChangeExtension(tempXlsFile, config.Chart.Format);

			XmlToExcelManager.Convert(tempXmlFile, tempXlsFile, GetFileSaveFormat(config.Chart.Format));
			// The intermediate XML is removed; the converted file is left for the caller.
			File.Delete(tempXmlFile);

			return tempXlsFile;
		}

		internal IEnumerable<XElement> CreateReportChartElement(QCConfig config, EvaluationResult[] evaluations, int qcNum)
		{
			// qcNum is the 1-based slot number, so slot 2 gets its own description and the div id
			// "QC2".
			string graphTitle = GetObservationDescription(config, qcNum);
			string divId = "QC" + qcNum;
			int sd = config.Chart.SD;
			switch (config.Chart.Type)
			{
				case "LJ":
				case "Levey-Jennings":
					return QCReportGenerator.CreateLeveyJenningsChart(evaluations, sd, graphTitle, divId);
				case "CU":
				case "CUSUM":
					bool twoSided = true;
					const double reference = 0.0;
					return QCReportGenerator.CreateCusumChart(evaluations, twoSided, reference, sd, graphTitle,
					                                          divId);
				case "Observations":
					// The single table is wrapped in an array to match the sequence return type.
					return new[] {QCReportGenerator.CreateIncludedObservationsTable(evaluations, graphTitle, divId)};
				default:
					throw new NotImplementedException(string.Format("Chart type {0} is not currently supported.",
					                                                 config.Chart.Type));
			}
		}

		private string GetObservationDescription(QCConfig config, int qcNum)
		{
			var settings = GetOrderedSettings(config);
			// Valid qcNum values are 1 to 5; any other value makes ElementAt throw.
			return settings.ElementAt(qcNum - 1).Item3;
		}

		private List<Tuple<int, string, int>> GetObservationsToTake(QCConfig config)
		{
			var observationsToTake = new List<Tuple<int, string, int>>();
			int qcNumber = 1;
			// The slot number advances for every slot, including empty ones, so filled slots 1 and
			// 3 keep the numbers 1 and 3 for their titles.
			foreach (var setting in GetOrderedSettings(config))
			{
				AddIfSpecified(observationsToTake, qcNumber++, setting.Item1,
				               (byte) setting.Item2);
			}
			return observationsToTake;
		}

		internal static IEnumerable<string> GetOrderedExpressions(QCConfig config)
		{
			return GetOrderedSettings(config).Select(x => x.Item1);
		}

		/// <summary>
		/// Yields five tuples of (expression, matrix, description), in slot order, whether or not
		/// each slot is filled.
		/// </summary>
		internal static IEnumerable<Tuple<string, int, string>> GetOrderedSettings(QCConfig config)
		{
			QCConfigChart chart = config.Chart;
			yield return new Tuple<string, int, string>(chart.Expression, chart.Matrix, chart.ObservationDescription);
			yield return new Tuple<string, int, string>(chart.Expression2, chart.Matrix2, chart.ObservationDescription2);
			yield return new Tuple<string, int, string>(chart.Expression3, chart.Matrix3, chart.ObservationDescription3);
			yield return new Tuple<string, int, string>(chart.Expression4, chart.Matrix4, chart.ObservationDescription4);
			yield return new Tuple<string, int, string>(chart.Expression5, chart.Matrix5, chart.ObservationDescription5);
		}

		private void AddIfSpecified(List<Tuple<int, string, int>> toInclude, int qcNumber,
		                           string expression, byte matrix)
		{
			if (!string.IsNullOrEmpty(expression))
			{
				// A byte cannot be negative, so only 0 is rejected here.
				if (matrix <= 0)
				{
					throw new ArgumentException("Matrix must be >= 1.");
				}
				toInclude.Add(new Tuple<int, string, int>(qcNumber, expression, matrix));
			}
		}

		private static EvaluationResult[] GetResultsForObservation(QCConfig config, string[] arsFileNames,
		                                                           string expression,
		                                                           out double[] validResults)
		{
			return GetResultsForObservation(arsFileNames, expression, config.Chart.Matrix,
			                                out validResults);
		}

		private static EvaluationResult[] GetResultsForObservation(string[] arsFileNames, string expression,
		                                                           int matrix,
		                                                           out double[] validResults)
		{
			// OrderBy is stable, so files with equal write times keep the order returned by the
			// evaluator.
			EvaluationResult[] sortedEvaluations = MantaQCEvaluator.GetEvaluations(arsFileNames, matrix, expression).
				OrderBy(x => x.FilePathDate).ToArray();

			validResults =
				sortedEvaluations.Where(x => x.IsResult).Select(x => x.Result).ToArray();
			return sortedEvaluations;
		}

		private FileSaveFormat GetFileSaveFormat(string selectedExtension)
		{
			// The match ignores case, so "PDF" and "pdf" map to the same format; any other
			// extension throws.
			switch (selectedExtension.ToLower())
			{
				case "pdf":
					return FileSaveFormat.Pdf;
				case "xls":
					return FileSaveFormat.Excel97To2003;
				case "xlsx":
					return FileSaveFormat.Xlsx;
				case "tiff":
					return FileSaveFormat.TIFF;
				case "html":
					return FileSaveFormat.Html;
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Holds the message from the last failed report run, or "" after a successful one.
		/// </summary>
		public string ErrorMessage { get; set; }
	}
}
