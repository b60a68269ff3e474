using System.Collections.Generic;

namespace LogicClasses
{
    /// <summary>
    /// Строка Приложения 8: один вид операций с ценными бумагами, ПФИ, долями товарищества
    /// </summary>
    public class bmPril8Rec
    {
        public string N10 { get; set; } // вид операции
        public decimal N20 { get; set; } // доходы
        public decimal N30 { get; set; } // расходы по реализации ЦБ
        public decimal N40 { get; set; } // расходы, уменьшающие доходы
        public bool N50 { get; set; } // признак учета убытка
        public decimal N60 { get; set; } // вычет по пп.1 п.1 ст.219.1
        public decimal N70 { get; set; } // вычет по пп.3 п.1 ст.219.1
        public string N51_1 { get; set; }
        public string N51_2 { get; set; }
        public string N51_3 { get; set; }
        public decimal N52_1 { get; set; }
        public decimal N52_2 { get; set; }
        public decimal N52_3 { get; set; }

        public bmPril8Rec()
        {
            N10 = string.Empty;
            N51_1 = string.Empty;
            N51_2 = string.Empty;
            N51_3 = string.Empty;
        }
    }

    public class SvodSumPril8
    {
        public List<bmPril8Rec> Spis { get; set; }

        public SvodSumPril8()
        {
            Spis = new List<bmPril8Rec>();
        }

        public void MakeList(SvodSumI si, SvodSumJ sj, SvodSumJ siis)
        {
            Spis.Clear();
        }

        public void FakeList()
        {
            Spis.Add(new bmPril8Rec { N10 = "01", N20 = 1000, N30 = 500 });
        }
    }
}
