using InputClasses;
using MathFunc;
using System.Linq;

namespace Declaration2024.Utilities
{
    /// <summary>
    /// Проверки полей вкладок. Возвращают текст первой ошибки или null, если всё заполнено верно;
    /// вызывающие выбирают подсвечиваемое поле по словам сообщения.
    /// </summary>
    public static class WindowValidations
    {
        /// <summary>
        /// Вкладка "Задание условий": код инспекции, ОКТМО и, при подаче через представителя, его
        /// ФИО и документ.
        /// </summary>
        public static string? ValidateConditionTabFields(DeclarationClass declaration, bool isPersonally)
        {
            if ((declaration.InspectionNumber ?? string.Empty).Count(char.IsAsciiDigit) != 4)
                return "Не указан номер инспекции";
            if (BasicChecks.CheckOKTMO(declaration.PersonInfo.OKTMO) != 0)
                return "Код ОКТМО должен состоять из 8 или 11 цифр";
            if (isPersonally)
                return null;
            if (!IsName(declaration.RepresentativeSurName, true))
                return "Укажите Фамилию представителя буквами";
            if (!IsName(declaration.RepresentativeName, true))
                return "Укажите Имя представителя буквами";
            if (!IsName(declaration.RepresentativePatronymic, false))
                return "Отчество представителя пишется буквами";
            if (string.IsNullOrWhiteSpace(declaration.RepresentativeDoc))
                return "Укажите Документ, подтверждающий полномочия представителя";
            return null;
        }

        // Letters, spaces and hyphens only; an empty value passes unless it is required.
        private static bool IsName(string? value, bool required) =>
            (!required || !string.IsNullOrWhiteSpace(value)) && (value ?? string.Empty).All(c => char.IsLetter(c) || c == ' ' || c == '-');

        /// <summary>
        /// Вкладка "Возврат налога"; проверяется только когда заявление на возврат включено.
        /// </summary>
        public static string? ValidateFields(DeclarationClass declaration)
        {
            if (!declaration.ContentSet.HasFlag(ContentTypeEnum.Account))
                return null;
            if (declaration.BIK?.Length != 9 || !declaration.BIK.All(char.IsAsciiDigit))
                return "БИК банка должен состоять из 9 цифр";
            if (declaration.AccountType == TypeBankAccount.none)
                return "Не выбран вид счета";
            if (declaration.AccountNumber?.Length != 20 || !declaration.AccountNumber.All(char.IsAsciiDigit))
                return "Номер банковского счета должен состоять из 20 цифр";
            return null;
        }
    }
}
