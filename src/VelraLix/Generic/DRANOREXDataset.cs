/*
 * Serializable export of factory settings: one entry per parameter and sub id, carrying its
 * factory value as an unsigned 32-bit number.
 */
using System;
using System.Collections.Generic;

namespace VelraLix.Generic
{
    /// <summary>
    /// Exporttypen des Werkseinstellungs-Datensatzes.
    /// </summary>
    public static class DRANOREXDataset
    {
        [Serializable]
        public class ExportDataStructure
        {
            public List<ExportParameterData> ParameterData { get; set; }

            public ExportDataStructure()
            {
                // The list is created here, so an export with no entries holds an empty list
                // instead of null.
                ParameterData = new List<ExportParameterData>();
            }
        }

        [Serializable]
        public class ExportParameterData
        {
            public UInt16 ParameterId { get; set; }
            public UInt16 ParameterSubId { get; set; }
            public UInt32 Werkseinstellungen { get; set; }
        }
    }
}
