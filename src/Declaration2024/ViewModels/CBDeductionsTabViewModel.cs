/*
 * Backs the tab for securities losses carried over from past years. It holds three nullable sums
 * and a switch, and each setter writes straight into the current declaration's PastYearSecurities
 * or IsPastYearSecurities. Turning the switch off clears the sums first, so the declaration then
 * holds zeros for them. LoadToView points the tab at another declaration and refills it.
 * ValidateAndHandle takes the tab control's selection-change arguments and reports whether it
 * handled that change.
 */
using Avalonia.Controls;
using Declaration2024.Services;
using ReactiveUI;
using System;
using System.Threading.Tasks;

namespace Declaration2024.ViewModels
{
    public class CBDeductionsTabViewModel : ReactiveObject
    {
        private readonly Window _mainWindow;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly IService _service;
        /// <summary>
        /// Every setter writes into this object. LoadToView replaces it, so writes go to the
        /// declaration loaded last.
        /// </summary>
        private InputClasses.DeclarationClass _declaration;
        private bool _enableControls;
        private decimal? _securitiesSum;
        private decimal? _fissSum;
        private decimal? _investmentPartnershipSum;
        /// <summary>
        /// A null in the view is stored as 0 in the declaration through GetValueOrDefault. FissSum
        /// and InvestmentPartnershipSum do the same.
        /// </summary>
        public decimal? SecuritiesSum
        {
            get => _securitiesSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _securitiesSum, value);
                _declaration.PastYearSecurities.SecuritiesSum = value.GetValueOrDefault();
            }
        }
        public decimal? FissSum
        {
            get => _fissSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _fissSum, value);
                _declaration.PastYearSecurities.FissSum = value.GetValueOrDefault();
            }
        }
        public decimal? InvestmentPartnershipSum
        {
            get => _investmentPartnershipSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _investmentPartnershipSum, value);
                _declaration.PastYearSecurities.InvestmentPartnershipSum = value.GetValueOrDefault();
            }
        }
        public bool EnableControls
        {
            get => _enableControls;
            set
            {
                // Clearing runs before the flag is stored. Switching off therefore sets all three
                // sums to null here and to 0 in the declaration.
                if (value == false) ClearCB();
                this.RaiseAndSetIfChanged(ref _enableControls, value);
                _declaration.IsPastYearSecurities = value;
            }
        }

        public CBDeductionsTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, Window window)
        {
            _service = service;
            _mainWindow = window;
            _mainWindowViewModel = mainWindowViewModel;
            _declaration = _service.GetCurrentDeclarationClass();
        }
        /// <summary>
        /// The tab is pointed at the loaded declaration first, so the setters below write into it
        /// and not into the declaration held before.
        /// </summary>
        public void LoadToView(InputClasses.DeclarationClass declaration)
        {
            _declaration = declaration;
            EnableControls = declaration.IsPastYearSecurities;
            // When the declaration has no past-year securities, setting EnableControls to false
            // above has already written zeros into its sums, so nothing is copied.
            if(EnableControls)
            {
                SecuritiesSum = declaration.PastYearSecurities.SecuritiesSum;
                FissSum = declaration.PastYearSecurities.FissSum;
                InvestmentPartnershipSum = declaration.PastYearSecurities.InvestmentPartnershipSum;
            }
        }
        public string Validate()
        {
            return "";

        }
        /// <summary>
        /// Returns true only when Validate gave a non-blank message and the dialog was not skipped.
        /// In that case the Cb tab ends up selected and the event is marked handled. Any exception
        /// yields false.
        /// </summary>
        public  async Task<bool>  ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                string result = Validate();
                if (!string.IsNullOrWhiteSpace(result))
                {
                    var dialog = new ValidateDialogWindow
                    {
                        ValidationMessage = result
                    };

                    await dialog.ShowDialog(_mainWindow);

                    if (!dialog.IsSkipped)
                    {
                        TabItem tabItem = _mainWindow.FindControl<TabItem>("TabItem_PayOut")!;
                        tabItem.IsSelected = true;
                        tabItem = _mainWindow.FindControl<TabItem>("TabItem_Cb")!;
                        tabItem.IsSelected = true;

                        e.Handled = true;

                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
               
                return false;
            }
        }

        /// <summary>
        /// Goes through the public setters, so each null is also raised to the view and written to
        /// the declaration as 0.
        /// </summary>
        private void ClearCB()
        {
            SecuritiesSum = null;
            FissSum = null;
            InvestmentPartnershipSum = null;
        }

    }
}
