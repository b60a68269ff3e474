/*
 * Loads the deduction codes from the named resource once, when the view model is built, for the
 * dialog to list. The commands end the dialog through the window it was given: OK closes it with
 * SelectedItem as the result, and Cancel closes it with no result.
 */
using Avalonia.Controls;
using Declaration2024.input_classes;
using ReactiveUI;
using System.Collections.Generic;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Модель представления окна выбора кода вычета из списка resourceName; возвращает выбранный
    /// DeductionXML.
    /// </summary>
    public class DeductionViewModel : ReactiveObject
    {
        private readonly XmlDataLoader _xmlDataLoader;
        private readonly string _resourceName;
        private readonly Window _window;
        private DeductionXML? _selectedItem;
        private int _selectedIndex;

        public DeductionViewModel(XmlDataLoader xmlDataLoader, string resourceName, Window window)
        {
            _xmlDataLoader = xmlDataLoader;
            _resourceName = resourceName;
            _window = window;
            // The list is loaded only here and is not reloaded or filtered later.
            DeductionList = _xmlDataLoader.LoadDeductionsFromXml(_resourceName);
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
        }

        /// <summary>
        /// Список кодов вычетов
        /// </summary>
        public List<DeductionXML> DeductionList { get; }

        /// <summary>
        /// Выбранный код вычета
        /// </summary>
        public DeductionXML? SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        /// <summary>
        /// Neither command reads SelectedIndex; only SelectedItem decides the result.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedIndex, value);
        }

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        private void SelectItem()
        {
            // The caller's ShowDialog receives SelectedItem, which is null when nothing is
            // selected.
            _window.Close(SelectedItem);
        }

        private void CloseDialog()
        {
            // Closing without a result is how the dialog reports a cancel.
            _window.Close();
        }
    }
}
