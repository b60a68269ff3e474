using System.Collections.ObjectModel;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Операции по договорам инвестиционного товарищества
    /// </summary>
    public class SvodSumI
    {
        public decimal Ub_6; // убыток товарищества, учитываемый в SvodSumJ
        public decimal Ub_6is; // то же для ИИС

        public void FormSvodSum(ObservableCollection<SourseInfo> RFSourses, InvestmentDeduct id, PastYearSecurities py)
        {
            Ub_6 = 0;
            Ub_6is = 0;
        }
    }
}
