using System.Windows.Input;
using Avalonia.Controls;
using InputClasses;
using Newtonsoft.Json;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Adds or edits a child for the standard deductions. The dialog works on a copy, and the
    /// window closes with that ChildInfo on successful validation or with no result on cancel, so
    /// the edited entry is never changed in place. The month flags are bound to Item directly;
    /// each radio group below maps its buttons onto one enum of Item.
    /// </summary>
    public class AddEditChildInfoViewModel : ReactiveObject
    {
        private static readonly string[] NumGroup = [nameof(IsFirstOrSecond), nameof(IsThird)];
        private static readonly string[] TypeGroup = [nameof(IsNotInvalid), nameof(IsInvalid), nameof(IsInvalidDif)];
        private static readonly string[] ParentGroup = [nameof(IsSimpleParent), nameof(IsAlone), nameof(IsAloneDif)];
        private static readonly string[] PeriodGroup = [nameof(IsYear), nameof(IsPeriodDif)];
        private readonly Window _window;

        public ICommand ValidateAndAddCommand { get; }
        public ICommand CloseCommand { get; }

        public AddEditChildInfoViewModel(Window window, string name)
            : this(window, new ChildInfo { Name = name })
        {
        }

        public AddEditChildInfoViewModel(Window window, ChildInfo item)
        {
            _window = window;
            Item = JsonConvert.DeserializeObject<ChildInfo>(JsonConvert.SerializeObject(item))!;
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        public ChildInfo Item { get; }

        public bool IsFirstOrSecond
        {
            get => Item.ChildNum == ChildNum.FirstOrSecond;
            set => Choose(value, () => Item.ChildNum = ChildNum.FirstOrSecond, NumGroup);
        }
        public bool IsThird
        {
            get => Item.ChildNum == ChildNum.Third;
            set => Choose(value, () => Item.ChildNum = ChildNum.Third, NumGroup);
        }
        public bool IsNotInvalid
        {
            get => Item.ChildType == ChildType.None;
            set => Choose(value, () => Item.ChildType = ChildType.None, TypeGroup);
        }
        public bool IsInvalid
        {
            get => Item.ChildType == ChildType.Invalid;
            set => Choose(value, () => Item.ChildType = ChildType.Invalid, TypeGroup);
        }
        /// <summary>
        /// Disabled in some months only: the months are marked by IsJan..IsDec.
        /// </summary>
        public bool IsInvalidDif
        {
            get => Item.ChildType == ChildType.Dif;
            set => Choose(value, () => Item.ChildType = ChildType.Dif, TypeGroup);
        }
        public bool IsSimpleParent
        {
            get => Item.ParentType == ParentType.Simple;
            set => Choose(value, () => Item.ParentType = ParentType.Simple, ParentGroup);
        }
        public bool IsAlone
        {
            get => Item.ParentType == ParentType.Alone;
            set => Choose(value, () => Item.ParentType = ParentType.Alone, ParentGroup);
        }
        /// <summary>
        /// Single parent in some months only: the months are marked by IsJan2..IsDec2.
        /// </summary>
        public bool IsAloneDif
        {
            get => Item.ParentType == ParentType.Dif2;
            set => Choose(value, () => Item.ParentType = ParentType.Dif2, ParentGroup);
        }
        public bool IsYear
        {
            get => Item.ChildPeriod == ChildPeriod.Year;
            set => Choose(value, () => Item.ChildPeriod = ChildPeriod.Year, PeriodGroup);
        }
        /// <summary>
        /// The deduction is due in some months only: the months are marked by IsJan0..IsDec0.
        /// </summary>
        public bool IsPeriodDif
        {
            get => Item.ChildPeriod == ChildPeriod.Dif0;
            set => Choose(value, () => Item.ChildPeriod = ChildPeriod.Dif0, PeriodGroup);
        }

        /// <summary>
        /// Only the radio button being checked stores its value; the one being unchecked is
        /// ignored, so the order in which a group's buttons report does not matter.
        /// </summary>
        private void Choose(bool value, System.Action store, string[] group)
        {
            if (!value)
                return;
            store();
            foreach (var name in group)
                this.RaisePropertyChanged(name);
        }

        public string? ValidateFields()
        {
            if (string.IsNullOrWhiteSpace(Item.Name))
            {
                return "Введите ФИО ребенка";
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
                if (!dialog.IsSkipped)
                    _window.FindControl<Control>("ChildName")?.Focus();
                return;
            }
            Item.Name = Item.Name.Trim();
            _window.Close(Item);
        }

        private void Close()
        {
            _window.Close();
        }
    }
}
