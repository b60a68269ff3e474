using Avalonia.Controls;
using Declaration2024.input_classes;
using InputClasses;
using LogicClasses;
using ReactiveUI;
using System.Collections.Generic;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Модель представления окна выбора кода дохода; возвращает выбранный IncomeXML.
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
        private IncomeXML? _selectedItem;
        private int _selectedIndex;

        /// <summary>
        /// filter is the rate of the sub-tab ("13", "15", "30", or "" for the other rates). The
        /// codes are those of Russian sources (RF) and, for a non-resident, those marked NRez.
        /// </summary>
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
            IncomeList = _xmlDataLoader.LoadIncomesFromXml(_resourceName, _filter, true, true, _typeDeclEnum, _isIT);
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
        }

        /// <summary>
        /// type 1 lists the codes of incomes from foreign sources (Foreign="True"), for the tab of
        /// incomes abroad.
        /// </summary>
        public IncomeCodesViewModel(XmlDataLoader xmlDataLoader, string resourceName, Window window, int type)
        {
            _xmlDataLoader = xmlDataLoader;
            _resourceName = resourceName;
            _window = window;
            _filter = string.Empty;
            IncomeList = _xmlDataLoader.LoadIncomesFromXml(_resourceName, type);
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
        }

        /// <summary>
        /// Список кодов доходов
        /// </summary>
        public List<IncomeXML> IncomeList { get; }

        /// <summary>
        /// Выбранный код дохода
        /// </summary>
        public IncomeXML? SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedIndex, value);
        }

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Whether an income with this code may have a zero sum: operations with securities,
        /// derivatives and digital assets (kinds 03 and 09), whose expenses may also exceed the
        /// income.
        /// </summary>
        public static bool CheckCanBeZero(string incomeCode)
        {
            return Common_Func.KodToVid(incomeCode) is "03" or "09";
        }

        /// <summary>
        /// Closing with the selected code returns it to FlexIncome; null if nothing is selected.
        /// </summary>
        private void SelectItem()
        {
            _window.Close(SelectedItem);
        }

        private void CloseDialog()
        {
            _window.Close();
        }
    }
}
