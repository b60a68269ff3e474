/*
 * Holds one child's name, starting empty rather than null, with two education sums.
 */
namespace InputClasses  
{
    public class ChildEducationInfo
    {
        public string Name { get; set; } // имя ребёнка, которого обучают
        public decimal RFSum { get; set; }
        public decimal ForeignSum { get; set; }

        public ChildEducationInfo()
        {
            Name = string.Empty;
        }
    }
}
