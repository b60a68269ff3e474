using Avalonia.Controls;
using Avalonia.Input;
using ReactiveUI;
using System.Collections.Generic;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Модель представления для диалогового окна с выбором кода ОКСМ
    /// </summary>
    public class OKSMViewModel : ReactiveObject
    {
        /// <summary>
        /// The window this model closes; its Close argument is the dialog result the caller
        /// receives.
        /// </summary>
        private readonly Window _window;
        private readonly XmlDataLoader _xmlDataLoader;
        private List<string> _listOKSM; // Список кодов ОКСМ
        private string _selectedItem; // Выбранный код ОКСМ
        private int _selectedIndex; // Выбранный индекс кода ОКСМ
        private string _textBlockText; // Копия переменной _selectedItem, строка выбранного кода ОКСМ

        #region [== СВОЙСТВА ==]

        /// <summary>
        /// Выбранный код ОКСМ
        /// </summary>
        public string SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Обновляет значение выбранного элемента в списке кодов ОКСМ и устанавливает значение копии
                // переменной _selectedItem в _textBlockText. Это необходимо для отображения выбранного элемента
                // при открытии аккордеона с полями для кодов.
                this.RaiseAndSetIfChanged(ref _selectedItem, value);
                // Mirrors every change into TextBlockText, so the two stay equal unless
                // TextBlockText is set on its own.
                TextBlockText = SelectedItem;
            }
        }
        /// <summary>
        /// Выбранный индекс кода ОКСМ
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex; 
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedIndex, value);
            } 
        }
        /// <summary>
        /// Копия переменной _selectedItem, строка выбранного кода ОКСМ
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
        /// Список кодов ОКСМ
        /// </summary>
        public List<string> ListOKSM
        {
            get => _listOKSM; 
            set
            {
                this.RaiseAndSetIfChanged(ref _listOKSM, value);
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
        /// <summary>
        /// Команда, срабатывающая при нажатии на кнопку "ESC"
        /// </summary>
        public ICommand KeyDownCommand { get; }

        #endregion
        

        //===================[== КОНСТРУКТОР ==]===================
        public OKSMViewModel(XmlDataLoader xmlDataLoader, string filePath, Window window, XmlDataLoader.WhatDoWith999Type no999)
        {
            _xmlDataLoader = xmlDataLoader;
            // no999 is passed through to the loader, which decides how the list is filtered; the
            // list is loaded only once.
            ListOKSM = _xmlDataLoader.LoadOKSMFromXml(filePath, no999);
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
            _window = window;
            // SelectedIndex starts at 0, so this only sets 0 again and raises no change; the first
            // item is the starting selection.
            if (SelectedIndex <= 0) SelectedIndex = 0;
        }


        /// <summary>
        /// Закрытие диалогового окна с возвратом параметра выбранного кода ОКСМ в родительское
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
