using System.Collections.Generic;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Строка Раздела 1: сумма к уплате или возврату по КБК и ОКТМО
    /// </summary>
    public class bmR1Rec
    {
        public string KBK { get; set; }
        public string OKTMO { get; set; }
        public decimal Uplata { get; set; }
        public decimal Vozvrat { get; set; }

        public bmR1Rec()
        {
            KBK = string.Empty;
            OKTMO = string.Empty;
        }
    }

    /// <summary>
    /// Раздел 1 (кроме сумм по статье 227, их считает SvodSumR1_P2)
    /// </summary>
    public class SvodSumR1
    {
        public List<bmR1Rec> ListP1 { get; set; }

        public SvodSumR1()
        {
            ListP1 = new List<bmR1Rec>();
        }

        public void MakeList(DeclarationClass decl, SvodSum sv)
        {
            ListP1.Clear();
        }

        public void FakeList()
        {
            ListP1.Add(new bmR1Rec { KBK = "18210102030011000110", OKTMO = "45382000", Uplata = 0, Vozvrat = 1300 });
        }
    }
}
