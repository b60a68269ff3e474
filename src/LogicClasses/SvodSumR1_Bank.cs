using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Заявление о распоряжении суммой к возврату (реквизиты счета)
    /// </summary>
    public class SvodSumR1_Bank
    {
        public decimal Sum { get; set; } // сумма к возврату
        public string BIK { get; set; }
        public TypeBankAccount AccountType { get; set; }
        public string AccountNumber { get; set; }

        public SvodSumR1_Bank()
        {
            BIK = string.Empty;
            AccountNumber = string.Empty;
        }

        public void MakeList(DeclarationClass decl, SvodSumR1 r1)
        {
            // по уточненной декларации - сумма, указанная пользователем, иначе вся сумма к возврату
            Sum = decl.NumberDeclVersion > 0 ? decl.ReturnSum : r1.ListP1.Sum(r => r.Vozvrat);
            BIK = decl.BIK;
            AccountType = decl.AccountType;
            AccountNumber = decl.AccountNumber;
        }

        public void FakeList()
        {
            Sum = 1000;
            BIK = "044525225";
            AccountType = TypeBankAccount.running;
            AccountNumber = "40817810000000000001";
        }
    }
}
