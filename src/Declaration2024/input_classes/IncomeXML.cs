/*
 * Plain data holder for one income entry: every string property starts empty rather than null, and
 * every bool keeps the default false.
 */
namespace Declaration2024.input_classes
{
    public class IncomeXML
    {
        /// <summary>
        /// Setting strings here lets callers compare or concatenate them without null checks.
        /// </summary>
        public IncomeXML()
        {
            Stav = string.Empty;
            Code = string.Empty;
            Name = string.Empty;
            BasicPriority = string.Empty;
            AdditionalPriority = string.Empty;
        }

        public string Stav { get; set; }
        public string Code { get; set; }
        public bool RF { get; set; }
        public bool Foreign { get; set; }
        public bool NRez { get; set; }
        public string Name { get; set; }
        public string BasicPriority { get; set; }
        public string AdditionalPriority { get; set; }
        public bool HasDeduct { get; set; }
        public bool Free { get; set; }
    }
}
