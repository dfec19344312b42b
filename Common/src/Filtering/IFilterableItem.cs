using System;

namespace Common.Filtering
{
    /// <summary>
    /// A log row that LogFilterManager can filter.
    /// </summary>
    public interface IFilterableItem
    {
        string UserName { get; }
        DateTime TimeStamp { get; }
        string Content { get; }
    }
}
