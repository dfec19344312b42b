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
        private static int Main(string[] args)
        {
            var protocol = new AssayProtocol
            {
                Name = "Example assay",
                UseQC = true,
                ResultsDirSpec = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Results"),
                QCConfig = "<QCConfig><Chart><Type>Levey-Jennings</Type><Format>" + (args.Length > 0 ? args[0] : "xlsx") +
                           "</Format><SD>2</SD><Matrix>1</Matrix><Expression>Control1</Expression></Chart></QCConfig>"
            };
            var qualityControl = new QualityControl { OutputFilePath = Path.GetFullPath("QCReport") };

            var report = qualityControl.CreateReportFromAssayProtocol(protocol);
            Console.WriteLine("Report: {0} ({1} observations) {2}", report, qualityControl.NumObservationsProcessed, qualityControl.ErrorMessage);

            var results = new AssayResults();
            report = qualityControl.CreateReportAndStoreObservations(protocol, results);
            Console.WriteLine("Report: {0}; stored observations: {1}", report, string.Join(", ", results.QCObservations[0]));
            return report == "" ? 1 : 0;
        }
    }
}
