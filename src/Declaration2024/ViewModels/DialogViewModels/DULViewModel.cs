using Avalonia.Controls;
using ReactiveUI;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Модель представления для диалогового окна выбора вида документа, удостоверяющего личность
    /// </summary>
    public class DULViewModel : ReactiveObject
    {
        /// <summary>
        /// The window this model closes; its Close argument is the dialog result the caller
        /// receives.
        /// </summary>
        private readonly Window _window;
        private readonly XmlDataLoader _xmlDataLoader;
        private readonly List<string> _dulList; // Записи справочника в виде "Kod Name$Mask"
        private List<string> _listDUL;
        private int _selectedIndex;
        private string _textBlockText;

        #region [== СВОЙСТВА ==]

        /// <summary>
        /// Список видов документов для показа: код и наименование, без маски
        /// </summary>
        public List<string> ListDUL
        {
            get => _listDUL;
            set => this.RaiseAndSetIfChanged(ref _listDUL, value);
        }

        /// <summary>
        /// Выбранный индекс; строка выбранного вида документа повторяется в TextBlockText
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedIndex, value);
                TextBlockText = value >= 0 && value < ListDUL.Count ? ListDUL[value] : string.Empty;
            }
        }

        /// <summary>
        /// Строка выбранного вида документа
        /// </summary>
        public string TextBlockText
        {
            get => _textBlockText;
            set => this.RaiseAndSetIfChanged(ref _textBlockText, value);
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
        public DULViewModel(XmlDataLoader xmlDataLoader, string resourceName, Window window)
        {
            _xmlDataLoader = xmlDataLoader;
            _window = window;
            _textBlockText = string.Empty;
            // The list is read once from the embedded resource; the mask after '$' is kept for the
            // result and left out of the shown list.
            _dulList = _xmlDataLoader.LoadDULFromXML(resourceName);
            _listDUL = _dulList.Select(x => x.Split('$')[0]).ToList();
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
            SelectedIndex = 0;
        }

        /// <summary>
        /// Закрытие диалогового окна с возвратом выбранной записи "Kod Name$Mask" в родительское;
        /// without a selection the result is null, as for a cancel.
        /// </summary>
        private void SelectItem()
        {
            _window.Close(SelectedIndex >= 0 && SelectedIndex < _dulList.Count ? _dulList[SelectedIndex] : null);
        }

        /// <summary>
        /// Закрытие диалогового окна без возврата каких-либо параметров
        /// </summary>
        private void CloseDialog()
        {
            _window.Close();
        }
    }
}
