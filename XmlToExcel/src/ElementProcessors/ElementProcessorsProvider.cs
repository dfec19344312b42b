/*
 * Creates each element processor on first request and caches it in a static dictionary keyed by
 * its type. Later calls return that same instance for the rest of the process. All three getters
 * follow the same steps: check for the key, add a new instance if it is missing, then cast the
 * stored entry back to the concrete type.
 */
using System;
using System.Collections.Generic;

namespace XmlToExcel.ElementProcessors
{
    internal static class ElementProcessorsProvider
    {
        /// <summary>
        /// Holds defined element processors. An exporter will be provided for each element
        /// type used by a singe input file
        /// </summary>
        private static Dictionary<Type, BaseElementProcessor> elementProcessors = new Dictionary<Type, BaseElementProcessor>();

        internal static GroupTableElementProcessor GetGroupTableProcessor()
        {
            Type type = typeof(GroupTableElementProcessor);

            // Creation happens only on the first call for this type, so any state in the processor
            // carries over between uses.
            if (!ElementProcessorsProvider.elementProcessors.ContainsKey(type))
            {
                ElementProcessorsProvider.elementProcessors.Add(type, new GroupTableElementProcessor());
            }

            return (GroupTableElementProcessor)ElementProcessorsProvider.elementProcessors[type];
        }

        internal static ScatterXYChartElementProcessor GetScatterXYChartElementProcessor()
        {
            Type type = typeof(ScatterXYChartElementProcessor);

            if (!ElementProcessorsProvider.elementProcessors.ContainsKey(type))
            {
                ElementProcessorsProvider.elementProcessors.Add(type, new ScatterXYChartElementProcessor());
            }

            return (ScatterXYChartElementProcessor)ElementProcessorsProvider.elementProcessors[type];
        }

        internal static TextElementProcessor GetTextElementProcessor()
        {
            Type type = typeof(TextElementProcessor);

            if (!ElementProcessorsProvider.elementProcessors.ContainsKey(type))
            {
                ElementProcessorsProvider.elementProcessors.Add(type, new TextElementProcessor());
            }

            return (TextElementProcessor)ElementProcessorsProvider.elementProcessors[type];
        }

    }
}
