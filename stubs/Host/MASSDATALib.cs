// Stand-in for the host program's MASSDATALib type library: a plain assay protocol and results
// object, holding what the host would hand the QC plug-in.
using System.Collections.Generic;

namespace MASSDATALib
{
    public class AssayProtocol
    {
        public string Name { get; set; }
        /// <summary>The QC configuration as XML.</summary>
        public string QCConfig { get; set; }
        public bool UseQC { get; set; }
        public object SecurityManager { get; set; }
        /// <summary>The results folder; MantaPaths expands it.</summary>
        public string ResultsDirSpec { get; set; }
        public object TransformManager { get; set; }
        public object MantaUsage { get; set; }
    }

    public class AssayResults
    {
        /// <summary>One list of values per QC row.</summary>
        public List<List<double>> QCObservations { get; private set; }

        public void InitQCObservations(int count)
        {
            QCObservations = new List<List<double>>();
            for (var i = 0; i < count; i++)
            {
                QCObservations.Add(new List<double>());
            }
        }

        public void AddQCObservation(int row, double value)
        {
            QCObservations[row].Add(value);
        }
    }
}
