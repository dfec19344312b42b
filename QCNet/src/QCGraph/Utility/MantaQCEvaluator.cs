/*
 * Loads each results file in turn and evaluates one expression against the given matrix, pairing
 * every file path with the evaluation's string and number.
 */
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

            // The query is deferred, so files load only when the caller enumerates, and each
            // enumeration loads and evaluates every file again.
            return from file in arsFilesToProcess
                   let results = LoadResults(file)
                   let evaluation = EvaluateWithErrorMessage(matrix, expression, results)
                   select new EvaluationResult(file, evaluation.Item1, evaluation.Item2);

        }

        private static Results LoadResults(string file)
        {
            return Manta2FileHelpers.LoadResults(file);
        }
        private static Tuple<string, double> EvaluateWithErrorMessage(int matrix, string expression, Results results)
        {
            return results.EvaluateWithErrorMessage(matrix, expression);
        }
    }
}
