// Stand-in for the host program's MantaNet library: a results file is plain text here, one value
// per line as "<matrix><TAB><expression><TAB><value>", the value in invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MantaNet.MantaAccess;

namespace MantaNet.MantaAccess
{
    public class Results
    {
        private readonly Dictionary<Tuple<int, string>, double> _values;

        internal Results(Dictionary<Tuple<int, string>, double> values)
        {
            _values = values;
        }

        /// <summary>
        /// The error message (null on success) and the expression's value on the 1-based matrix.
        /// </summary>
        public Tuple<string, double> EvaluateWithErrorMessage(int matrix, string expression)
        {
            double value;
            return _values.TryGetValue(Tuple.Create(matrix, expression), out value)
                ? Tuple.Create((string)null, value)
                : Tuple.Create(String.Format("Expression {0} could not be evaluated on matrix {1}", expression, matrix), 0.0);
        }
    }
}

namespace MantaNet.Utility
{
    public static class Manta2FileHelpers
    {
        public static Results LoadResults(string arsFilePath)
        {
            var values = File.ReadAllLines(arsFilePath)
                .Where(line => line.Trim().Length > 0)
                .Select(line => line.Split('\t'))
                .ToDictionary(fields => Tuple.Create(Int32.Parse(fields[0], CultureInfo.InvariantCulture), fields[1]),
                              fields => Double.Parse(fields[2], CultureInfo.InvariantCulture));
            return new Results(values);
        }
    }
}
