/*
 * Builds pairs of expression text and human-readable descriptions for an assay protocol from two
 * sources: the well-type groups on the template's first plate layout to read, and the coefficients
 * and goodness-of-fit measures of configured linear-fit transforms. GetExpressionHelpers returns
 * all template entries before any transform entries. Most methods here are lazy iterators, so
 * their argument checks and COM lookups run only when the caller enumerates the result, not when
 * the method is called. Transforms are numbered from 1 in configured order, and that number
 * prefixes their expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MASSDATALib;
using MCFITSLib;
using TEMPLATESLib;
using TRANSFORMSLib;

namespace QCNet.Utility
{
    internal static class MantaExpressions
    {
        /// <summary>
        /// Each tuple normally holds the expression text first and its description second; nothing
        /// is evaluated until enumeration starts.
        /// </summary>
        internal static IEnumerable<Tuple<string, string>> GetExpressionHelpers(AssayProtocol assayProtocol)
        {
            foreach (var entry in GetExpressionHelpersForTemplate(assayProtocol))
            {
                yield return entry;
            }

            foreach (var entry in GetExpressionHelpersForTransforms(assayProtocol))
            {
                yield return entry;
            }
        }

        internal static IEnumerable<Tuple<string, string>> GetExpressionHelpersForTemplate(AssayProtocol assayProtocol)
        {
            // Throws ArgumentNullException with no parameter name when the transform manager is
            // missing or is not an ITransformManager; being inside an iterator, it surfaces on the
            // first MoveNext.
            var transformManager = assayProtocol.TransformManager as ITransformManager;
            if (transformManager == null) { throw new ArgumentNullException(); }
            var template = transformManager.Template as ITemplate;
            // Well types whose inherent type is unknown are dropped before any groups are looked
            // up.
            var wellTypes = GetSelectedWellTypes(template).Where(x => (x.InherentWellType != DAZ_IWELLTYPE.DAZ_IWELLTYPE_UNKNOWN));

            // Only plate 1 is read; a template with no plate layouts to read makes this throw
            // ArgumentException.
            var layout = GetPlateLayoutToRead(template, 1);

            // Materialised so the layout is walked once and the same group list feeds all three
            // passes below.
            var groupNames = GetGroupsOnLayout(layout, wellTypes).ToArray();
           
            // Entries come out grouped by kind: all averages, then all %CVs, then all standard
            // deviations. An average entry uses the bare group name as its expression, e.g.
            // "STD1", while the later passes wrap it, e.g. "pcv([STD1])".
            foreach (var groupName in groupNames)
            {
                string description = string.Format("Average of {0}", groupName);
                yield return new Tuple<string, string>(groupName, description);
            }

            foreach (var groupName in groupNames)
            {
                string description = string.Format("%CV of {0}", groupName);
                string value = string.Format("pcv([{0}])", groupName);
                yield return new Tuple<string, string>(value, description);
            }

            foreach (var groupName in groupNames)
            {
                string description = string.Format("Standard Deviation of {0}", groupName);
                string value = string.Format("sd([{0}])", groupName);
                yield return new Tuple<string, string>(value, description);
            }
        }

        internal static IEnumerable<string> GetGroupsOnLayout(IPlateLayout layout, IEnumerable<WellType> wellTypes)
        {
            foreach (var welltype in wellTypes)
            {
                // The layout indexer gives the number of groups of this type, and names are
                // numbered upward from the lowest group number. Example: type "SMP", count 3,
                // lowest 2 gives SMP2, SMP3, SMP4; a count of zero yields nothing for that type.
                var wellTypeCount = layout[welltype.Index];
                var lowestGroupNumber = layout.get_DetailLowestGroupNumOfType(welltype.Index);
                for (int i = 0; i < wellTypeCount; i++)
                {
                    yield return string.Format("{0}{1}", welltype.Name, i + lowestGroupNumber);
                }
            }
        }

        internal static PlateLayout GetPlateLayoutToRead(ITemplate template, int iPlateNum)
        {
            var plateLayouts = template.PlateLayoutsToRead as IPlateLayouts;
            if (plateLayouts == null) { throw new ArgumentNullException(); }

            // iPlateNum is 1-based with a valid range of 1 to Count, so an empty collection
            // rejects every number.
            if (iPlateNum <= 0 || iPlateNum > plateLayouts.Count)
            {
                var error = string.Format("Plate Num {0} is out of the range of the plate layouts collection 1-{1}", iPlateNum.ToString(), plateLayouts.Count.ToString());
                throw new ArgumentException(error);
            }
            // The as-cast returns null if the item is not a PlateLayout.
            return plateLayouts.Item(iPlateNum) as PlateLayout;
        }

        internal static IEnumerable<WellType> GetSelectedWellTypes(ITemplate template)
        {
            // A missing manager throws, but a manager that is not the concrete WellTypesManager
            // class, or a selection that is not enumerable, just gives an empty sequence.
            if (template.WellTypesManager == null) { throw new NullReferenceException("WellTypesManager is null"); }
            object selectedWellTypes = template.SelectedWellTypes;
            WellTypesManager wellTypesManager = template.WellTypesManager as WellTypesManager;
            if (wellTypesManager != null)
            {
                var native = wellTypesManager.WellTypes;
                var selectedIndexes = selectedWellTypes as System.Collections.IEnumerable;
                if (selectedIndexes != null)
                {
                    // Each selected entry must unbox to int or InvalidCastException is thrown; an
                    // index whose item is not a WellType yields null.
                    foreach (int index in selectedIndexes)
                    {
                        yield return native.GetByIndex(index) as WellType;
                    }
                }
            }
        }

        internal static IEnumerable<Tuple<string, string>> GetTransformOutputVariableExpressions(ITransform transform)
        {
            // Details are read from a 0-based array; each tuple puts the description first and the
            // short name second. Debug.WriteLine runs only in debug builds.
            for (int j = 0; j < transform.NumOutputVariables; j++)
            {
                ITransformOutputVariableDetail outputVariables = (ITransformOutputVariableDetail)((Array)transform.OutputVariableDetails).GetValue(j);
                System.Diagnostics.Debug.WriteLine(outputVariables.Description + " " + outputVariables.ShortName);
                yield return new Tuple<string, string>(outputVariables.Description, outputVariables.ShortName);
            }
        }

        internal static IEnumerable<Tuple<string, string>> GetExpressionHelpersForTransforms(AssayProtocol assayProtocol)
        {
            // i advances for every configured transform, including ones that yield nothing, so
            // numbers match position in the configured collection. Example: a linear fit in third
            // place yields "#3.m".
            int i = 1;
            foreach (var transform in GetTransforms(assayProtocol))
            {
                IEnumerable<Tuple<string,string>> helpersForTransform = null;
                // Only ITransformFitLinear transforms produce entries; any other type contributes
                // nothing.
                if (transform is ITransformFitLinear)
                {
                    helpersForTransform = GetExpressionHelpersForTransformStandardCurveFit(i, transform as ITransformFitLinear);
                }
                if (helpersForTransform != null)
                {
                    foreach (var entry in helpersForTransform)
                    {
                        yield return entry;
                    }
                }
                i++;
            }
        }

        private static IEnumerable<Tuple<string, string>> GetExpressionHelpersForTransformStandardCurveFit(int transformNumber, ITransformFitLinear transformStandardCurveFit)
        {
            // Both direct casts throw InvalidCastException if the transform or its fit method
            // lacks the expected interface.
            var transformWithAFitMethod = (ITransformWithAFitMethod)transformStandardCurveFit;
            IMCFit mcFit = (IMCFit)transformWithAFitMethod.FitMethod;
            foreach (var coeffName in GetCoeffNames(mcFit))
            {
                // Example: transform 2 with coefficient "b" gives "#2.b".
                var value = string.Format("#{0}.{1}", transformNumber, coeffName);
                var description = GetDescriptionForFitNameAndCoeff(mcFit.Name, coeffName);
                yield return new Tuple<string, string>(value, description);
            }

            foreach (var goodnessDescription in GetGoodnessMeasureDescriptions(mcFit))
            {
                yield return GetEntryForGoodness(goodnessDescription, transformNumber, mcFit.Name);
            }
        }

        private static Tuple<string, string> GetEntryForGoodness(string goodnessDescription, int transformNumber, string fitMethodName)
        {
            var description = new StringBuilder();
            var goodness = goodnessDescription;
            // Only the expression is rewritten; the description keeps the original text. Example:
            // transform 1 with fit "Linear Regression" gives ("#1.R2", "R² of Linear Regression").
            if (goodness == "R²")
            {
                goodness = "R2";
            }
            var value = string.Format("#{0}.{1}", transformNumber, goodness);
            description.AppendFormat("{0} of {1}", goodnessDescription, fitMethodName); 

            return new Tuple<string, string>(value, description.ToString());
        }

        private static string GetDescriptionForFitNameAndCoeff(string fitName, string coeffName)
        {
            var description = new StringBuilder();
            switch (fitName)
            {
                // For this fit, coefficient "m" is described as the slope and every other name as
                // the intercept; other fits read like "A coefficient of Four Parameter".
                case ("Linear Regression"):
                    description.Append(coeffName == "m" ? "Slope of " : "Intercept of ");
                    description.Append(fitName);
                    break;

                default:
                    description.AppendFormat("{0} coefficient of {1}", coeffName, fitName);
                    break;
            }
            return description.ToString();
        }

        private static IEnumerable<string> GetCoeffNames(IMCFit mcFit)
        {
            // Coefficient names are 1-based; NumCoeffs is read once before the loop.
            for (int i = 1, count = mcFit.NumCoeffs; i <= count; i++)
            {
                yield return mcFit[i];
            }
        }

        private static IEnumerable<string> GetGoodnessMeasureDescriptions(IMCFit mcFit)
        {
            // Goodness-of-fit measures are likewise 1-based, with the count read once.
            for (int i = 1, count = mcFit.NumMeasuresOfGoodnessOfFit; i <= count; i++)
            {
                yield return mcFit.get_GoodnessOfFitDesc(i);
            }
        }

        private static IEnumerable<TRANSFORMSLib.ITransform> GetTransforms(AssayProtocol assayProtocol)
        {
            var trmgr = assayProtocol.TransformManager as ITransformManager;
            // Unlike the template path, a missing manager, a Configured value that is not an
            // ITransformCollection, or an empty collection yields an empty sequence instead of
            // throwing.
            if (trmgr != null)
            {
                var transforms = trmgr.Configured as ITransformCollection;
                if (transforms != null)
                {
                    if (transforms.Count > 0)
                    {
                        foreach (ITransform transform in transforms)
                        {
                            yield return transform;
                        }
                    }
                }
            }
        }
    }
}
