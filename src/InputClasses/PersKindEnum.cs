namespace InputClasses
{
    /// <summary>
    ///  коды видов интересов лица, подавшего сведения
    /// </summary>
    public enum PersKindEnum
    {
        Predp=720,
        Fermer = 770,
        Notarius=730,
        Advokat=740,
        FLProch=760,
        /// <summary>
        /// Declared last, but Enum.GetValues sorts by value, which places it between Advokat and
        /// FLProch.
        /// </summary>
        Arbitr=750
    }    
}
