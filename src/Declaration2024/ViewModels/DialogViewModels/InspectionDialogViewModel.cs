using Avalonia.Controls;
using ReactiveUI;
using System.Collections.Generic;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Модель представления для диалогового окна выбора кода инспекции
    /// </summary>
    public class InspectionDialogViewModel : ReactiveObject
    {
        /// <summary>
        /// The window this model closes; its Close argument is the dialog result the caller
        /// receives.
        /// </summary>
        private readonly Window _window;
        private readonly XmlDataLoader _xmlDataLoader;
        private List<string> _inspectionList;
        private int _selectedIndex;
        private string _textBlockText;
        private string _selectedItem;

        #region [== СВОЙСТВА ==]

        /// <summary>
        /// Выбранный код инспекции
        /// </summary>
        public string SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Обновляет значение выбранного элемента в списке инспекций и устанавливает значение копии
                // переменной _selectedItem в _textBlockText. Это необходимо для отображения выбранного элемента
                // при открытии аккордеона с полями для кодов.
                this.RaiseAndSetIfChanged(ref _selectedItem, value);
                // Mirrors every change into TextBlockText, so the two stay equal unless
                // TextBlockText is set on its own.
                TextBlockText = SelectedItem;
            }
        }

        /// <summary>
        /// Список кодов инспекции
        /// </summary>
        public List<string> InspectionList
        {
            get => _inspectionList;
            set
            {
                this.RaiseAndSetIfChanged(ref _inspectionList, value);
            }
        }

        /// <summary>
        /// Копия переменной _selectedItem, строка выбранного кода инспекции
        /// </summary>
        public string TextBlockText
        {
            get => _textBlockText;
            set
            {
                this.RaiseAndSetIfChanged(ref _textBlockText, value);
            }
        }

        /// <summary>
        /// Выбранный индекс
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedIndex, value);
            }
        }
        #endregion
        

        #region [== КОМАНДЫ ==]

        /// <summary>
        /// Команда, срабатывающая при нажатии на кнопку ОК
        /// </summary>
        public ICommand OkCommand { get; }

        /// <summary>
        /// Команда, срабатывающая при нажатии на кнопку ОТМЕНА
        /// </summary>
        public ICommand CancelCommand { get; }

        #endregion
        

        //================[== КОНСТРУКТОР ==]==================
        public InspectionDialogViewModel(XmlDataLoader xmlDataLoader, string filePath, Window window)
        {
            _xmlDataLoader = xmlDataLoader;
            // The list is loaded once here; the dialog never reloads it, so a new file needs a new
            // model.
            InspectionList = _xmlDataLoader.LoadInspectionNumbersFromXML(filePath);
            // Commands are created before _window is assigned, which holds only because they run
            // on user action, after construction ends.
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
            _window = window;
            // SelectedIndex starts at 0, so this only sets 0 again and raises no change; the first
            // item is the starting selection.
            if (SelectedIndex <= 0) SelectedIndex = 0;

        }

        /// <summary>
        /// Закрытие диалогового окна с возвратом параметра выбранного кода инспекции в родительское
        /// </summary>
        private void SelectItem()
        {
            // Returns SelectedItem, which stays null if the user never changed the selection.
            _window.Close(SelectedItem);
        }
        /// <summary>
        /// Закрытие диалогового окна без возврата каких-либо параметров
        /// </summary>
        private void CloseDialog()
        {
            // Closing with no argument gives the caller a null result, which marks a cancel.
            _window.Close();
        }
    }
}
