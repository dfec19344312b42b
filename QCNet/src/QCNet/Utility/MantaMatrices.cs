/*
 * Lists an assay protocol's matrix names lazily: first the read-configuration matrices by index,
 * then the output names of each configured transform that has outputs.
 */
using MantaNet.Utility;
using MASSDATALib;
using MHLDLib;
using System.Collections.Generic;
using TRANSFORMSLib;

namespace QCNet.Utility
{
    static class MantaMatrices
    {
        internal static IEnumerable<string> GetMatrixNames(AssayProtocol assayProtocol)
        {
            var usage = assayProtocol.MantaUsage as IReadConfigurationMantaUsage;
            var matrixCount = usage.NoMatrices;

            for (int i = 0; i < matrixCount; i++)
            {
                yield return usage[i];
            }

            var itm = assayProtocol.TransformManager as ITransformManager;
            var itmc = itm.Configured as ITransformCollection;

            foreach (ITransform t in itmc)
            {
                if (t.NumOutputs > 0)
                {
                    // OutputMatrixNames is untyped, so it is cast to an array with each element
                    // read as a string.
                    foreach (string outName in (System.Array)t.OutputMatrixNames)
                    {
                        yield return outName;
                    }
                }
            }
        }

    }
}
