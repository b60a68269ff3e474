using System.Windows.Input;
using Avalonia.Controls;
using InputClasses;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Adds or edits a child's education expenses. The window closes with a new ChildEducationInfo
    /// on successful validation, or with no result on cancel, so the edited entry is never changed
    /// in place.
    /// </summary>
    public class AddEditChildEducationSumViewModel : ReactiveObject
    {
        private readonly Window _window;
        private string _name;
        private decimal? _rfSum;
        private decimal? _foreignSum;

        public ICommand ValidateAndAddCommand { get; }
        public ICommand CloseCommand { get; }

        public AddEditChildEducationSumViewModel(Window window, string name)
        {
            _window = window;
            _name = name;
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        /// <summary>
        /// A zero sum is shown as an empty field; AddItem turns an empty field back into zero.
        /// </summary>
        public AddEditChildEducationSumViewModel(Window window, ChildEducationInfo item)
            : this(window, item.Name)
        {
            _rfSum = item.RFSum == 0 ? null : item.RFSum;
            _foreignSum = item.ForeignSum == 0 ? null : item.ForeignSum;
        }

        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        public decimal? RFSum
        {
            get => _rfSum;
            set => this.RaiseAndSetIfChanged(ref _rfSum, value);
        }

        public decimal? ForeignSum
        {
            get => _foreignSum;
            set => this.RaiseAndSetIfChanged(ref _foreignSum, value);
        }

        /// <summary>
        /// Returns the first failing message, or null when all checks pass. The wording is also
        /// used to pick the control to focus.
        /// </summary>
        public string? ValidateFields()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                return "Введите ФИО ребенка";
            }
            // Either sum may be empty, but not both.
            if ((RFSum ?? 0) == 0 && (ForeignSum ?? 0) == 0)
            {
                return "Введите сумму расходов на обучение";
            }
            return null;
        }

        private async void ValidateAndAddItem()
        {
            string? validationMessage = ValidateFields();
            if (validationMessage != null)
            {
                var dialog = new ValidateDialogWindow
                {
                    ValidationMessage = validationMessage
                };
                await dialog.ShowDialog(_window);
                if (dialog.IsSkipped)
                    return;
                // Фокусируем поле, в котором есть ошибка
                _window.FindControl<Control>(validationMessage.Contains("ФИО") ? "ChildName" : "RFSum")?.Focus();
                return;
            }
            _window.Close(new ChildEducationInfo
            {
                Name = Name.Trim(),
                RFSum = RFSum ?? 0,
                ForeignSum = ForeignSum ?? 0
            });
        }

        private void Close()
        {
            _window.Close();
        }
    }
}
