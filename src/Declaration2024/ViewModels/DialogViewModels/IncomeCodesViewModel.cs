using Avalonia.Controls;
using InputClasses;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Picker of an income code; returns an IncomeXML.
    /// </summary>
    public class IncomeCodesViewModel : ReactiveObject
    {
        private readonly XmlDataLoader _xmlDataLoader;
        private readonly string _resourceName;
        private readonly Window _window;
        private readonly string _filter;
        private readonly bool _filterAlcoolGreaterThan0;
        private readonly bool _copyMonthInAllDeclaration3;
        private readonly TypeDeclEnum _typeDeclEnum;
        private readonly bool _isIT;

        public IncomeCodesViewModel(XmlDataLoader xmlDataLoader, string resourceName, Window window, string filter, bool filterAlcoolGreaterThan0, bool copyMonthInAllDeclaration3, TypeDeclEnum typeDeclEnum, bool isIT)
        {
            _xmlDataLoader = xmlDataLoader;
            _resourceName = resourceName;
            _window = window;
            _filter = filter;
            _filterAlcoolGreaterThan0 = filterAlcoolGreaterThan0;
            _copyMonthInAllDeclaration3 = copyMonthInAllDeclaration3;
            _typeDeclEnum = typeDeclEnum;
            _isIT = isIT;
        }

        /// <summary>
        /// Whether an income with this code may have a zero sum.
        /// </summary>
        public static bool CheckCanBeZero(string incomeCode)
        {
            return false;
        }
    }
}
