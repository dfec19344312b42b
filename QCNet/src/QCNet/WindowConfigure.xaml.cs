/*
 * A WPF dialog that edits a caller-supplied QC configuration with five observation slots, each
 * pairing a combo box's text with a matrix number from Config.Chart. OK and Generate Now prepare
 * in the same order: copy combo text into empty expressions, rebuild the description strings, then
 * validate the ordered settings. OK stores the check box state in UseQC and closes with
 * DialogResult true. Generate Now gathers result files from ResultsFolder, builds a report through
 * QualityControl and opens it. The caller sets Config, MatrixNames and ResultsFolder, and the
 * handlers read them when the user clicks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AssayPlugIns.Utility;
using AssayPlugIns.Utility.LinqExtensions;

namespace QCNet
{
	public partial class WindowConfigure
	{
		private QCConfig _config;
		
		private void BringWindowToFront() {
			MoveToForeground.PutMRunResOnTopOfMMain5();
		}
		
		public WindowConfigure()
        {
            InitializeComponent();
            // Makes this window the binding source for its XAML.
            DataContext = this;
        }

		public bool UseQC { get; set; }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The caller sets Config, MatrixNames and ExpressionHelpers after the constructor set
			// the DataContext, so the bindings read them again here.
			DataContext = null;
			DataContext = this;
			TextBlockStatus.Text = "";
			if (UseQC)
				CheckBoxUseQC.IsChecked = true;
			else
				CheckBoxUseQC.IsChecked = false;

			// SetupQCOptions is called directly because setting IsChecked to the value it already
			// has raises no change event, and the panel would keep its default visibility.
			SetupQCOptions();
		}

		private void ButtonOK_OnClick(object sender, RoutedEventArgs e)
		{
			// With QC unchecked, nothing is filled in or validated, and Config is returned as it
			// stands.
			if (CheckBoxUseQC.IsChecked == true)
			{
				// Validation reads the expressions filled in here, so the order matters. A failed
				// check keeps the dialog open, but the changes already written to Config stay.
				HandleCustomExpressions();
				GenerateObservationDescription();
				if (!ValidateConfig())
					return;
				UseQC = true;
			}
			else
				UseQC = false;

			DialogResult = true;
			Close();
		}

		private bool ValidateConfig()
		{
			var settings = QualityControl.GetOrderedSettings(Config).ToArray();

			// A slot with a non-empty Item1 and a zero Item2 fails, and the slot is reported
			// one-based, so index 2 shows as QC3.
			var unspecifiedExpressionIndex = settings.IndexWhere(x => !string.IsNullOrEmpty(x.Item1) && x.Item2 == 0);
			if(unspecifiedExpressionIndex != -1)
			{
				string msg = string.Format("There is no data selected for for QC{0}. Please select the data to use for this observation. ", unspecifiedExpressionIndex + 1);
				MessageBox.Show(msg, "Missing Data", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return false;
			}

			IEnumerable<bool> expressionSpecifiedSequence = settings.Select(x => !string.IsNullOrEmpty(x.Item3));
			var expressionSpecifiedIndexes = expressionSpecifiedSequence.IndexesWhere(x => x).ToArray();
			// If no slot uses an expression, the config passes and the chart SD checks below are
			// skipped.
			if (!expressionSpecifiedIndexes.Any())
				return true;

			if (!expressionSpecifiedIndexes.IsContiguous(0))
			{
				// Reports the first unused slot, one-based: with slots 0 and 2 used, the message
				// names QC2.
				var missingIndex = expressionSpecifiedSequence.IndexWhere(x => x == false) + 1;
				string msg = string.Format("Observartion selection missing for QC{0}. Please provide observations contiguously (i.e. do not include unused observations in between used observations.)", missingIndex);
				MessageBox.Show(msg, "Missing Expression", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return false;
			}

			// SD must be 1 to 3 for Levey-Jennings, so 4 is rejected, and at least 1 for CUSUM;
			// other chart types skip this check.
			var intervalSD = Config.Chart.SD;
			switch(Config.Chart.Type) {
				case "LJ":
				case "Levey-Jennings":
					if(intervalSD < 1 || intervalSD > 3) {
						MessageBox.Show("The number of SD ranges to display on the Levey-Jennings chart should be 1, 2 or 3.", "Invalid Setting", MessageBoxButton.OK, MessageBoxImage.Asterisk);
						return false;
					}
					break;
				case "CU":
				case "CUSUM":
					if (intervalSD < 1) {
						MessageBox.Show("The SD range for the CUSUM is invalid, please use a positive SD value.", "Invalid Setting", MessageBoxButton.OK, MessageBoxImage.Asterisk);
						return false;
					}
					break;
			}

			return true;
		}

		/// <summary>
		/// Yields the boxes in slot order, which GenerateObservationDescription relies on when it
		/// indexes them 0 to 4.
		/// </summary>
		private IEnumerable<ComboBox> GetComboBoxes()
		{
			yield return ComboBoxObservation;
			yield return ComboBoxObservation2;
			yield return ComboBoxObservation3;
			yield return ComboBoxObservation4;
			yield return ComboBoxObservation5;
		}

		private void GenerateObservationDescription()
		{
			var comboBoxes = GetComboBoxes().ToArray();
			Config.Chart.ObservationDescription = GenerateObservationDescription(comboBoxes[0], Config.Chart.Matrix);
			Config.Chart.ObservationDescription2 = GenerateObservationDescription(comboBoxes[1], Config.Chart.Matrix2);
			Config.Chart.ObservationDescription3 = GenerateObservationDescription(comboBoxes[2], Config.Chart.Matrix3);
			Config.Chart.ObservationDescription4 = GenerateObservationDescription(comboBoxes[3], Config.Chart.Matrix4);
			Config.Chart.ObservationDescription5 = GenerateObservationDescription(comboBoxes[4], Config.Chart.Matrix5);
		}

		private string GenerateObservationDescription(ComboBox comboBox, byte matrix)
		{
			// Matrix 0 or empty text gives "". Otherwise text "Mean" with matrix 2 named "Raw"
			// gives "Mean (Raw)". A matrix number missing from MatrixNames throws
			// KeyNotFoundException.
			if (matrix == 0)
				return "";
			if (string.IsNullOrEmpty(comboBox.Text))
				return "";

			return string.Format("{0} ({1})", comboBox.Text, MatrixNames[matrix]);
		}

		private void HandleCustomExpressions()
		{
			// Fills only empty expressions, so an expression already in Config wins over what the
			// combo box now shows.
			if(string.IsNullOrEmpty(Config.Chart.Expression) && !string.IsNullOrEmpty(ComboBoxObservation.Text))
				Config.Chart.Expression = ComboBoxObservation.Text;
			if(string.IsNullOrEmpty(Config.Chart.Expression2) && !string.IsNullOrEmpty(ComboBoxObservation2.Text))
				Config.Chart.Expression2 = ComboBoxObservation2.Text;
			if(string.IsNullOrEmpty(Config.Chart.Expression3) && !string.IsNullOrEmpty(ComboBoxObservation3.Text))
				Config.Chart.Expression3 = ComboBoxObservation3.Text;
			if(string.IsNullOrEmpty(Config.Chart.Expression4) && !string.IsNullOrEmpty(ComboBoxObservation4.Text))
				Config.Chart.Expression4 = ComboBoxObservation4.Text;
			if(string.IsNullOrEmpty(Config.Chart.Expression5) && !string.IsNullOrEmpty(ComboBoxObservation5.Text))
				Config.Chart.Expression5 = ComboBoxObservation5.Text;
		}

		private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		private void CheckBoxUseQC_CheckChange(object sender, RoutedEventArgs e)
		{
			SetupQCOptions();
		}

		private void SetupQCOptions()
		{
			// Hidden, unlike Collapsed, keeps the panel's layout space reserved.
			if (CheckBoxUseQC.IsChecked == true)
				StackPanelQCOptions.Visibility = Visibility.Visible;
			else
				StackPanelQCOptions.Visibility = Visibility.Hidden;

		}

		public QCConfig Config
		{
			get { return _config; }
			set { _config = value; }
		}

		private void ButtonGenerateNow_OnClick(object sender, RoutedEventArgs e)
		{
			try
			{
				HandleCustomExpressions();
				GenerateObservationDescription();
				if (!ValidateConfig())
					return;
				// Disabled while the report runs, so a second click can't start another one.
				ButtonGenerateNow.IsEnabled = false;
				Cursor = Cursors.Wait;

				var qcAction = new QualityControl();

				string[] filesToProcess;
				bool successfulRun = false;
				// A false return here, or an empty report path below, shows qcAction.ErrorMessage.
				if (qcAction.GetResultFilesToProcess(ResultsFolder, out filesToProcess))
				{
					TextBlockStatus.Text = "Generating report...";

					List<double[]> analyteValues;
					string qcFile = qcAction.CreateReport(Config, filesToProcess, out analyteValues);
					if (!string.IsNullOrEmpty(qcFile))
					{
						TextBlockStatus.Text = "Launching report...";

						// Starts the report by its file path; disposing the Process object doesn't
						// end the launched program.
						using (Process proc = new Process { StartInfo = new ProcessStartInfo(qcFile) })
							proc.Start();
						// Raises and focuses this dialog again after the viewer starts.
						BringWindowToFront();
						Activate();
						Focus();
						successfulRun = true;
					}
				}
				else
					successfulRun = false;

				if (!successfulRun)
				{
					Cursor = Cursors.Arrow;
					MessageBox.Show(qcAction.ErrorMessage, "Quality Control", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}

			}
			catch (Win32Exception exception)
			{
				Cursor = Cursors.Arrow;
				// With no file association, the report exists but can't be shown, so the message
				// names the chart format.
				if (exception.Message.Contains("No application is associated"))
					ShowQCExceptionMessage(string.Format("The report was produced.  However, there is no application installed on the system capable of viewing {0} files.", (Config.Chart.Format).ToUpper()));
				else
					ShowQCExceptionMessage(exception.Message);
			}
			catch (Exception exception)
			{
				Cursor = Cursors.Arrow;
				ShowQCExceptionMessage(exception.Message);
			}
			// Runs after success, failure or a caught exception, restoring the cursor, the status
			// text and the button.
			Cursor = Cursors.Arrow;
			TextBlockStatus.Text = "";
			ButtonGenerateNow.IsEnabled = true;
		
		}

		private void ShowQCExceptionMessage(string message)
		{
			MessageBox.Show(message, "Quality Control Exception", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		public string ResultsFolder { get; set; }

		public Dictionary<byte, string> MatrixNames { get; set; }
		public Dictionary<string, string> ExpressionHelpers
		{
			get; 
			set;
		}
	}
}
