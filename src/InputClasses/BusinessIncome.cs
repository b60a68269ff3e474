namespace InputClasses
{
    /// <summary>
    /// One line of business activity, with totals, quarterly sums and monthly arrays.
    /// </summary>
    public class BusinessIncome
    {
        public ActivityTypeEnum ActivityType { get; set; } // Вид предпринимательской деятельности
        public bool IsNorm { get; set; }
        public bool IsStandart;
        public decimal IncomeSum { get; set; } // сумма доходов
        public decimal ExpenseSum { get; set; } // сумма расходов
        public decimal MaterialExpenses { get; set; } // сумма материальных расходов
        public decimal LabourPayments { get; set; } // сумма выплат рабочим
        public decimal Amortization { get; set; } // сумма амортизации
        public decimal MiscellaneousCost { get; set; } // сумма прочих расходов
        public decimal IncomeSumKv1 { get; set; } // сумма доходов за отч. кварталы
        public decimal IncomeSumKv2 { get; set; }
        public decimal IncomeSumKv3 { get; set; }
        public decimal IncomeSumKv4 { get; set; }
        public decimal ExpenseSumKv1 { get; set; } // сумма расходов за отч. кварталы
        public decimal ExpenseSumKv2 { get; set; }
        public decimal ExpenseSumKv3 { get; set; }
        public decimal ExpenseSumKv4 { get; set; }

        public decimal[] IncomeByMonth { get; set; } // доходы от деятельности по месяцам
        public decimal[] ExpenseByMonth { get; set; } // расходы от деятельности по месяцам
        public bool[] StatusByMonth { get; set; } // статус активности деятельности в данном месяце

        public BusinessIncome()
        {
            // A new entry defaults to Predp with IsNorm true and all sums zero.
            ActivityType = ActivityTypeEnum.Predp;
            IsNorm = true;
            IsStandart = false;
            // Each of these arrays has twelve slots, one per month, and the constructor starts
            // them at zero and false.
            IncomeByMonth = new decimal[12];
            ExpenseByMonth = new decimal[12];
            StatusByMonth = new bool[12];

            IncomeSum = 0;
            ExpenseSum = 0;
            MaterialExpenses = 0;
            LabourPayments = 0;
            Amortization = 0;
            MiscellaneousCost = 0;

            IncomeSumKv1 = 0;
            IncomeSumKv2 = 0;
            IncomeSumKv3 = 0;
            IncomeSumKv4 = 0;

            ExpenseSumKv1 = 0;
            ExpenseSumKv2 = 0;
            ExpenseSumKv3 = 0;
            ExpenseSumKv4 = 0;
        }
    }
}
