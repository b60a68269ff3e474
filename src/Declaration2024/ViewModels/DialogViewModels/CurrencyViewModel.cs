using Avalonia.Controls;
using ReactiveUI;
using System.Collections.Generic;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Модель представления окна выбора валюты; возвращает строку "Код Наименование" или null.
    /// </summary>
    public class CurrencyViewModel : ReactiveObject
    {
        private readonly Window _window;
        private string? _selectedItem;

        public CurrencyViewModel(XmlDataLoader xmlDataLoader, string filePath, Window window)
        {
            _window = window;
            ListCurrency = xmlDataLoader.LoadCurrencyCodesFromXML(filePath);
            OkCommand = ReactiveCommand.Create(() => _window.Close(SelectedItem));
            CancelCommand = ReactiveCommand.Create(() => _window.Close());
        }

        /// <summary>
        /// Список валют
        /// </summary>
        public List<string> ListCurrency { get; }

        /// <summary>
        /// Выбранная валюта; пока пользователь ничего не выбрал, OK возвращает null.
        /// </summary>
        public string? SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
    }
}
