// Stand-in for the host program's TEMPLATESLib and TRANSFORMSLib types that QCNet uses and does
// not copy; compiled into QCNet beside its own copies of those type libraries' interfaces.
using System.Collections;

namespace TEMPLATESLib
{
    public interface PlateLayout : IPlateLayout
    {
    }

    public interface WellType
    {
        DAZ_IWELLTYPE InherentWellType { get; }
        int Index { get; }
        /// <summary>The group prefix, e.g. "S" or "C".</summary>
        string Name { get; }
    }

    public interface WellTypesManager
    {
        SortedList WellTypes { get; }
    }
}

namespace TRANSFORMSLib
{
    /// <summary>A transform that fits a linear standard curve.</summary>
    public interface ITransformFitLinear
    {
    }
}
