/*
 * Holds one expression's evaluation against one results file, keeping the file's last write time
 * so that results can be ordered chronologically.
 */
using System;
using System.IO;

namespace QCGraph.Utility
{
	class EvaluationResult
	{
		public EvaluationResult(string file, string evaluationErrorMessage, double result)
		{
			FilePath = file;
			EvaluationErrorMessage = evaluationErrorMessage;
			Result = result;
			// Validity depends only on whether an error message was given; Result is stored either
			// way.
			IsResult = string.IsNullOrEmpty(evaluationErrorMessage);
			FilePathDate = File.GetLastWriteTime(file);
		}

		public string FilePath { get; private set; }

		public string EvaluationErrorMessage { get; private set; }
		
		public double Result { get; private set; }
		public bool IsResult { get; private set; }

		public DateTime FilePathDate { get; private set; }
		
		public bool Highlight { get; set; }
	}
}
