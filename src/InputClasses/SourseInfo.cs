using System.Collections.Generic;

namespace InputClasses
{
    /// <summary>
    /// Источник выплаты дохода в РФ (налоговый агент) и полученные от него доходы
    /// </summary>
    public class SourseInfo
    {
        public string Name { get; set; } // наименование (ФИО) источника выплаты
        public string INN { get; set; } // ИНН источника
        public string KPP { get; set; } // КПП (пусто - источник не организация)
        public string OKTMO { get; set; } // ОКТМО источника
        public bool IsPrimaryWork { get; set; } // основное место работы
        public decimal CorpIncomeTaxSum { get; set; } // налог удержанный по ставке 13%
        public decimal CorpIncomeTaxSum15 { get; set; } // налог удержанный по ставке 15%
        public List<Income13> Income13List { get; set; } // доходы по ставке 13%
        public List<Income15> Income15List { get; set; } // доходы по ставке 15%
        public List<IncomeOther> IncomeOtherList { get; set; } // доходы по иным ставкам
        public List<Deduct> SSCDeductList { get; set; } // вычеты, предоставленные налоговым агентом

        public SourseInfo()
        {
            Name = string.Empty;
            INN = string.Empty;
            KPP = string.Empty;
            OKTMO = string.Empty;
            IsPrimaryWork = false;
            CorpIncomeTaxSum = 0;
            CorpIncomeTaxSum15 = 0;
            Income13List = [];
            Income15List = [];
            IncomeOtherList = [];
            SSCDeductList = [];
        }
    }
}
