using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// A row for each sale of real estate that carries its cadastral data; the taxable income is
        /// the greater of the contract price and 0.7 of the cadastral value.
        /// </summary>
        public void FormSvodSum(ObservableCollection<SourseInfo> RFSourses)
        {
            Spis.Clear();
            foreach (SourseInfo s in RFSourses)
            {
                foreach (var t in s.Income13List.Select(t => (t.CadastralNumber, t.CadastralPrice, t.AgreementPrice))
                    .Concat(s.IncomeOtherList.Select(t => (t.CadastralNumber, t.CadastralPrice, t.AgreementPrice))))
                {
                    if (string.IsNullOrWhiteSpace(t.CadastralNumber) || t.CadastralPrice <= 0) continue;
                    var row = new bmPril1DopRec { KNum = t.CadastralNumber, S20 = t.CadastralPrice, S30 = t.AgreementPrice };
                    row.S40 = Math.Round(t.CadastralPrice * 0.7M, 2, MidpointRounding.AwayFromZero);
                    row.S50 = Math.Max(row.S30, row.S40);
                    Spis.Add(row);
                }
            }
        }

        public void FakeList()
        {
            Spis.Add(new bmPril1DopRec { KNum = "77:01:0001001:1001", S20 = 10000000, S30 = 6000000, S40 = 7000000, S50 = 7000000 });
        }
    }
}
