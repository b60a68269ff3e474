namespace Declaration2024.input_classes
{
    /// <summary>
    /// Классы для работы с XML файлами
    /// </summary>
    public class DeductionXML
    {
        /// <summary>
        /// Класс вычетов из XML файла
        /// </summary>
        public DeductionXML()
        {
            // Text fields start as empty strings rather than null, so readers can use them without
            // null checks.
            Code = string.Empty;
            Name = string.Empty;
            Stav = string.Empty;
        }

        public string Code { get; set; }
        public string Name { get; set; }
        public string Stav { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public bool Equivalent { get; set; }
        /// <summary>
        /// Starts at 0 and is never set by the constructor, so an unloaded value reads as 0.
        /// </summary>
        public decimal MaxSum { get; set; }
    }
}
