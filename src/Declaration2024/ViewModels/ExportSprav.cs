using Declaration2024.input_classes;
using System;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// Класс выгрузки справок в XML
    /// </summary>
    public static class ExportSprav
    {
        /// <summary>
        /// Writes the certificate of the chosen kind into folderPath, which ends in a separator.
        /// </summary>
        public static string MakeXML(SpravXML sprav, string folderPath) => throw new NotImplementedException();
    }
}
