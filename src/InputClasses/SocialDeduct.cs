using System.Collections.Generic;

namespace InputClasses
{
    /// <summary>
    /// Социальные вычеты
    /// </summary>
    public class SocialDeduct
    {
        public decimal CharitySum { get; set; } // благотворительность
        public decimal Charity30Sum { get; set; } // благотворительность (до 30% дохода)
        public decimal SelfEducationSum { get; set; } // собственное обучение
        public decimal SelfEducationForeignSum { get; set; } // собственное обучение за рубежом
        public decimal MedicalSum { get; set; } // лечение
        public decimal ExpensiveMedicalSum { get; set; } // дорогостоящее лечение
        public decimal MedicamentSum { get; set; } // лекарства
        public decimal QualificationSum { get; set; } // независимая оценка квалификации
        public decimal PhysicalAndWellnessSum { get; set; } // физкультурно-оздоровительные услуги
        public decimal SimplePensionSum { get; set; } // пенсионные взносы
        public decimal SimplifiedDeductSum { get; set; } // вычет, полученный в упрощенном порядке
        public decimal SimplifiedReturnSum { get; set; } // возврат, полученный в упрощенном порядке
        public List<ChildEducationInfo> ChildEducation { get; set; } // обучение детей
        public List<PensionPayment> PensionPaymentsList { get; set; } // пенсионные договоры

        public int PensionPaymentsQuantity
        {
            get => PensionPaymentsList.Count;
        }

        public SocialDeduct()
        {
            CharitySum = 0;
            Charity30Sum = 0;
            SelfEducationSum = 0;
            SelfEducationForeignSum = 0;
            MedicalSum = 0;
            ExpensiveMedicalSum = 0;
            MedicamentSum = 0;
            QualificationSum = 0;
            PhysicalAndWellnessSum = 0;
            SimplePensionSum = 0;
            SimplifiedDeductSum = 0;
            SimplifiedReturnSum = 0;
            ChildEducation = [];
            PensionPaymentsList = [];
        }
    }
}
