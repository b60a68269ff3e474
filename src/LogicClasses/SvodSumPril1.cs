using System.Collections.Generic;
using System.Collections.ObjectModel;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Строка Приложения 1: доход от одного источника в РФ по одному виду дохода и ставке
    /// </summary>
    public class bmPril1Rec
    {
        public string S10 { get; set; } // вид дохода
        public string S20 { get; set; } // ставка
        public string S30 { get; set; } // ИНН
        public string S40 { get; set; } // КПП
        public string S50 { get; set; } // ОКТМО
        public string S60 { get; set; } // наименование источника
        public decimal N70 { get; set; } // сумма дохода
        public decimal N80 { get; set; } // сумма налога удержанная

        public bmPril1Rec()
        {
            S10 = string.Empty;
            S20 = string.Empty;
            S30 = string.Empty;
            S40 = string.Empty;
            S50 = string.Empty;
            S60 = string.Empty;
        }
    }

    /// <summary>
    /// Приложение 1, доходы от источников в РФ, и итоги по видам дохода для Раздела 2
    /// </summary>
    public class SvodSumPril1
    {
        public List<bmPril1Rec> Arr { get; set; }
        public decimal Sum_For_Blag { get; set; }
        public decimal Sum_For_Vych { get; set; }
        // доход и удержанный налог по видам дохода 1..25
        public decimal[] Doh = new decimal[26];
        public decimal[] Hold = new decimal[26];

        public SvodSumPril1()
        {
            Arr = new List<bmPril1Rec>();
        }

        public void MakeList(ObservableCollection<SourseInfo> RFSourses, bool isSimple)
        {
            Arr.Clear();
        }

        public void FakeList()
        {
            Arr.Add(new bmPril1Rec { S10 = "10", S20 = "13", S30 = "7707083893", S40 = "773601001", S50 = "45382000", S60 = "Источник", N70 = 100000, N80 = 13000 });
        }
    }
}
