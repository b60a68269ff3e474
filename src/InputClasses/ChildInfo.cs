namespace InputClasses
{
    /// <summary>
    /// Сведения о ребенке для стандартного вычета. Флаги IsXxx - месяцы, когда ребенок является
    /// инвалидом (при ChildType.Dif), IsXxx0 - месяцы, за которые предоставляется вычет (при
    /// ChildPeriod.Dif0), IsXxx2 - месяцы, когда родитель единственный (при ParentType.Dif2).
    /// </summary>
    public class ChildInfo
    {
        public string Name { get; set; } // ФИО ребенка
        public ChildNum ChildNum { get; set; } // очередность ребенка
        public ChildType ChildType { get; set; } // ребенок-инвалид
        public ParentType ParentType { get; set; } // единственный родитель
        public ChildPeriod ChildPeriod { get; set; } // период предоставления вычета
        public bool IsOpek { get; set; } // опекун, попечитель

        public bool IsJan { get; set; }
        public bool IsFeb { get; set; }
        public bool IsMar { get; set; }
        public bool IsApr { get; set; }
        public bool IsMay { get; set; }
        public bool IsJun { get; set; }
        public bool IsJul { get; set; }
        public bool IsAug { get; set; }
        public bool IsSep { get; set; }
        public bool IsOct { get; set; }
        public bool IsNov { get; set; }
        public bool IsDec { get; set; }

        public bool IsJan0 { get; set; }
        public bool IsFeb0 { get; set; }
        public bool IsMar0 { get; set; }
        public bool IsApr0 { get; set; }
        public bool IsMay0 { get; set; }
        public bool IsJun0 { get; set; }
        public bool IsJul0 { get; set; }
        public bool IsAug0 { get; set; }
        public bool IsSep0 { get; set; }
        public bool IsOct0 { get; set; }
        public bool IsNov0 { get; set; }
        public bool IsDec0 { get; set; }

        public bool IsJan2 { get; set; }
        public bool IsFeb2 { get; set; }
        public bool IsMar2 { get; set; }
        public bool IsApr2 { get; set; }
        public bool IsMay2 { get; set; }
        public bool IsJun2 { get; set; }
        public bool IsJul2 { get; set; }
        public bool IsAug2 { get; set; }
        public bool IsSep2 { get; set; }
        public bool IsOct2 { get; set; }
        public bool IsNov2 { get; set; }
        public bool IsDec2 { get; set; }

        public ChildInfo()
        {
            // У перечислений ChildNum, ParentType и ChildPeriod нет нулевого значения,
            // поэтому умолчания задаются явно.
            Name = string.Empty;
            ChildNum = ChildNum.FirstOrSecond;
            ChildType = ChildType.None;
            ParentType = ParentType.Simple;
            ChildPeriod = ChildPeriod.Year;
            IsOpek = false;
        }
    }
}
