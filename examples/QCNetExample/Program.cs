// Does the host program's part, and no more: hands the QC plug-in an assay protocol (the host
// stand-in) with a QC configuration and a results folder, and asks for the reports.
using System;
using System.IO;
using MASSDATALib;
using QCNet;

namespace QCNetExample
{
    internal static class Program
    {
        /// <summary>
        /// Arguments: the report format (default xlsx) and the chart type (default Levey-Jennings).
        /// </summary>
        private static int Main(string[] args)
        {
            var protocol = new AssayProtocol
            {
                Name = "Example assay",
                UseQC = true,
                ResultsDirSpec = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Results"),
                QCConfig = "<QCConfig><Chart><Type>" + (args.Length > 1 ? args[1] : "Levey-Jennings") + "</Type><Format>" + (args.Length > 0 ? args[0] : "xlsx") +
                           "</Format><SD>2</SD><Matrix>1</Matrix><Expression>Control1</Expression></Chart></QCConfig>"
            };
            var qualityControl = new QualityControl { OutputFilePath = Path.GetFullPath("QCReport") };

            var report = qualityControl.CreateReportFromAssayProtocol(protocol);
            if (report != "")
            {
                Console.WriteLine("Report: {0} ({1} observations)", report, qualityControl.NumObservationsProcessed);

                var results = new AssayResults();
                report = qualityControl.CreateReportAndStoreObservations(protocol, results);
                if (report != "")
                    Console.WriteLine("Report: {0}; stored observations: {1}", report, string.Join(", ", results.QCObservations[0]));
            }
            if (report == "")
            {
                Console.WriteLine(qualityControl.ErrorMessage);
                return 1;
            }
            return 0;
        }
    }
}
