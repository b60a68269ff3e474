using System.Collections.Generic;
using System.Collections.ObjectModel;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Строка Расчета к Приложению 1: продажа объекта недвижимости по кадастровой стоимости
    /// </summary>
    public class bmPril1DopRec
    {
        public string KNum { get; set; } // кадастровый номер
        public decimal S20 { get; set; } // кадастровая стоимость
        public decimal S30 { get; set; } // цена по договору
        public decimal S40 { get; set; } // кадастровая стоимость x 0,7
        public decimal S50 { get; set; } // доход, принимаемый для налогообложения

        public bmPril1DopRec()
        {
            KNum = string.Empty;
        }
    }

    public class SvodSumPril1_Dop
    {
        public List<bmPril1DopRec> Spis { get; set; }

        public SvodSumPril1_Dop()
        {
            Spis = new List<bmPril1DopRec>();
        }

        public void FormSvodSum(ObservableCollection<SourseInfo> RFSourses)
        {
            Spis.Clear();
        }

        public void FakeList()
        {
            Spis.Add(new bmPril1DopRec { KNum = "77:01:0001001:1001", S20 = 10000000, S30 = 6000000, S40 = 7000000, S50 = 7000000 });
        }
    }
}
