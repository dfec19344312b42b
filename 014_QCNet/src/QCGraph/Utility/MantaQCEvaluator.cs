using MantaNet.MantaAccess;
using MantaNet.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace QCGraph.Utility
{
    internal class MantaQCEvaluator
    {
        internal static IEnumerable<EvaluationResult> GetEvaluations(IEnumerable<string> arsFilesToProcess, int matrix, string expression)
        {

            // The query is lazy, so each file is loaded and evaluated only when enumerated.
            // Enumerating twice loads every file again.
            return arsFilesToProcess.Select(file => new { file, results = LoadResults(file) })
                                     .Select(e => new { e, evaluation = EvaluateWithErrorMessage(matrix, expression, e.results) })
                                     .Select(e => new EvaluationResult(e.e.file, e.evaluation.Item1, e.evaluation.Item2));

        }

        private static Results LoadResults(string file)
        {
            return Manta2FileHelpers.LoadResults(file);
        }
        /// <summary>
        /// Item1 holds the error message and Item2 the value, in the order EvaluationResult takes
        /// them.
        /// </summary>
        private static Tuple<string, double> EvaluateWithErrorMessage(int matrix, string expression, Results results)
        {
            return results.EvaluateWithErrorMessage(matrix, expression);
        }
    }
}
