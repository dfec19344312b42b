namespace QCNet
{
	/// <summary>
	/// The QC configuration an assay protocol stores as XML (its QCConfig string).
	/// </summary>
	public class QCConfig
	{
		public QCConfigChart Chart { get; set; }
	}

	/// <summary>
	/// The report for up to five QC slots: each slot's expression, the 1-based matrix it is
	/// evaluated on (0 = none) and its description.
	/// </summary>
	public class QCConfigChart
	{
		/// <summary>"Levey-Jennings" (or "LJ"), "CUSUM" (or "CU") or "Observations".</summary>
		public string Type { get; set; }
		/// <summary>The report file's extension: pdf, xls, xlsx, tiff or html.</summary>
		public string Format { get; set; }
		/// <summary>Standard deviations the chart's limits lie from the mean.</summary>
		public int SD { get; set; }

		public byte Matrix { get; set; }
		public byte Matrix2 { get; set; }
		public byte Matrix3 { get; set; }
		public byte Matrix4 { get; set; }
		public byte Matrix5 { get; set; }

		public string Expression { get; set; }
		public string Expression2 { get; set; }
		public string Expression3 { get; set; }
		public string Expression4 { get; set; }
		public string Expression5 { get; set; }

		public string ObservationDescription { get; set; }
		public string ObservationDescription2 { get; set; }
		public string ObservationDescription3 { get; set; }
		public string ObservationDescription4 { get; set; }
		public string ObservationDescription5 { get; set; }
	}
}
