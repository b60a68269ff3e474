/*
 * Code-behind for the Avalonia main window of a multi-tab declaration form. It toggles the enabled
 * state of check boxes, radio buttons and tab items, and runs validation and warning checks on tab
 * view models that it gets from IWindowService in a fixed order. It intercepts window closing to
 * ask whether to save first. It also builds tab header controls from bundled image assets and
 * titles. Its shared state is held in public fields: FindErr stores the last validation outcome,
 * CloseAccepted lets a second close pass through, and Sender/E keep the first tab selection event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using Declaration2024.Services;
using Avalonia;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Controls.Templates;
using Declaration2024.Models;
using Avalonia.Media.Immutable;

namespace Declaration2024.Views
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Only the constructor that takes a service sets this field. A window built with the
        /// parameterless constructor has it null, so ShowWarning, FullValidating and the save
        /// branch of closing rely on the injected instance.
        /// </summary>
        private readonly IWindowService _windowService;
        /// <summary>
        /// These are public fields rather than properties, so other code can read and change the
        /// tab, checkbox and validation state directly.
        /// </summary>
        public string PreviousTab = "ConditionTab";
        public List<CheckBox> CheckBoxes = new List<CheckBox>();
        /// <summary>
        /// Sender and E keep the arguments of the first tab selection change only. See
        /// TabControl_SelectionChanged.
        /// </summary>
        public object Sender;
        public SelectionChangedEventArgs E;
        /// <summary>
        /// Holds the result of the latest FullValidating run; true means some tab reported an
        /// error.
        /// </summary>
        public bool FindErr;
        /// <summary>
        /// While false, Window_Closing cancels every close attempt and asks the user. It is set to
        /// true just before Close is called again, so that second pass is allowed through.
        /// </summary>
        public bool CloseAccepted;
        /// <summary>
        /// Loads the XAML-defined controls first, then creates the notification object stored in
        /// MostPopularNotification.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            MostPopularNotification = new MostPopularNotification();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the components exist before the service is
        /// stored.
        /// </summary>
        public MainWindow(IWindowService windowService) : this()
        {
            _windowService = windowService;
        }

        //Функция делает объект доступным
        public void Enable(object item)
        {
            // The type checks run in order CheckBox, RadioButton, TabItem. A null item or any
            // other control type falls through all of them and is silently ignored.
            if (item != null && item is CheckBox)   
            {
                (item as CheckBox).IsEnabled = true;
            }
            else
            {
                if (item != null && item is RadioButton)
                {
                    (item as RadioButton).IsEnabled = true;
                }
                else
                {
                    if (item != null && item is TabItem) 
                    {
                        (item as TabItem).IsEnabled = true;
                    }
                }
            }
        }

        //Функция делает объект недоступным
        public void NoEnable(object item)
        {
            // Mirror of Enable: it disables a CheckBox, RadioButton or TabItem and ignores null or
            // any other type.
            if (item != null && item is CheckBox)   
            {
                (item as CheckBox).IsEnabled = false;
            }
            else
            {
                if (item != null && item is RadioButton)
                {
                    (item as RadioButton).IsEnabled = false;
                }
                else
                {
                    if (item != null && item is TabItem)     
                    {
                        (item as TabItem).IsEnabled = false;
                    }
                }
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first selection change is recorded. Later events leave Sender and E
            // untouched until something sets Sender back to null.
            if(Sender == null)
            {
                Sender = sender;
                E = e;
            }
        }

        /// <summary>
        /// Asks the income tab and then the construction deductions tab for warning text. Each
        /// non-blank text is shown as a modal warning over the main window. Each dialog is awaited,
        /// so the second appears only after the first is closed. The method returns true in every
        /// case; warnings never block the caller.
        /// </summary>
        public async Task<bool> ShowWarning()
        {
            string warnings = _windowService.GetIncomeTabViewModel().ShowWarning();

            if (!string.IsNullOrWhiteSpace(warnings))
            {
                var warningWindow = new ValidateDialogWindow
                {
                    ValidationMessage = warnings,
                    IsWarning = true
                };
                await warningWindow.ShowDialog(_windowService.GetMainWindow());
            }

            warnings = _windowService.GetConstructionDeductionsTabViewModel().ShowWarning();

            if (!string.IsNullOrWhiteSpace(warnings))
            {
                var warningWindow = new ValidateDialogWindow
                {
                    ValidationMessage = warnings,
                    IsWarning = true
                };
                await warningWindow.ShowDialog(_windowService.GetMainWindow());
            }
            return true;
        }
        /// <summary>
        /// Validates the tabs in a fixed order: conditions, person info, income, foreign income,
        /// business, construction, social, standard, investment, securities, long-term and bank. It
        /// stops at the first view model that returns true. For example, if the person info tab
        /// reports an error, income and all later tabs are not validated at all. The result is both
        /// returned and stored in FindErr.
        /// </summary>
        public async Task<bool> FullValidating(object sender, SelectionChangedEventArgs e)
        {
            FindErr = false;

            FindErr = await _windowService.GetConditionTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetPersonInfoTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetIncomeTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetIncomeOutTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetBusinessTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetConstructionDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetSocialDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetStandartDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetInvestDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetCBDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetLongTermDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            // The bank tab is checked last, so its result is returned as is, whether true or
            // false.
            FindErr = await _windowService.GetBankTabViewModel().ValidateAndHandle(sender, e);

            return FindErr;
        }
        /// <summary>
        /// This handler is async void, so the event source sees only what happens before the first
        /// await.
        /// </summary>
        private async void Window_Closing(object sender, WindowClosingEventArgs e)
        {
            if(CloseAccepted == false)
            {
                // Cancel must be set here, before the dialog is awaited; setting it after the
                // await would be too late to stop the close. The close is re-triggered later with
                // Close() once CloseAccepted is true.
                e.Cancel = true;
                var validationDialog = new ValidateDialogWindow
                {
                    ValidationMessage = "Хотите сохранить данные перед выходом?",
                };
                validationDialog.Title = "Предупреждение";
                // Switches the dialog to its message layout by hiding SP_Validate and showing
                // SP_Message.
                validationDialog.SP_Validate.IsVisible = false;
                validationDialog.SP_Message.IsVisible = true;
                // The choice is read afterwards from the dialog's Result property, not from the
                // value ShowDialog returns.
                await validationDialog.ShowDialog<bool?>(this);

                if (validationDialog.Result == ValidateDialogWindow.ResultEnum.Yes)
                {
                    // Saving is awaited first, so the window stays open until SaveFileAsync
                    // completes; a save that was cancelled or failed keeps it open.
                    if (!await _windowService.GetMainWindowViewModel().SaveFileAsync())
                        return;
                    // Set before Close so that the re-entered Window_Closing skips the prompt and
                    // the window actually closes.
                    CloseAccepted = true;
                    this.Close();
                }
                else
                {
                    if (validationDialog.Result == ValidateDialogWindow.ResultEnum.No)
                    {
                        CloseAccepted = true;
                        this.Close();
                    }
                    else
                    {
                        // Cancel only repeats what was already set before the await. Any other
                        // Result also leaves the window open, because the close was cancelled up
                        // front.
                        if (validationDialog.Result == ValidateDialogWindow.ResultEnum.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each Build*Header method passes one asset and title to CreateSectionHeader. Only the
        /// conditions header asks for a transparent background.
        /// </summary>
        private static Control BuildConditionsHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 28.png", "Задание условий", true);
        }

        private static Control BuildDeclarantHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 38.png", "Сведения о декларанте", false);
        }

        private static Control BuildDomesticIncomeHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 62.png", "Доходы, полученные в РФ", false);
        }

        private static Control BuildForeignIncomeHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 278.png", "Доходы за пределами РФ", false);
        }

        private static Control BuildEntrepreneursHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 65.png", "Предприниматели", false);
        }

        /// <summary>
        /// Builds a horizontal row: a 40x40 icon loaded from the avares asset URI, then the title
        /// centred vertically, both with 5 margins. When transparentBackground is true, both the
        /// panel and the text get Brushes.Transparent; otherwise no background is set. The row is
        /// wrapped in a plain Border with no styling.
        /// </summary>
        private static Control CreateSectionHeader(string iconUri, string title, bool transparentBackground)
        {
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            if (transparentBackground)
            {
                panel.Background = Brushes.Transparent;
            }

            panel.Children.Add(new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(iconUri))),
                Width = 40,
                Height = 40,
                Margin = new Thickness(5)
            });

            var text = new TextBlock
            {
                Text = title,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5)
            };
            if (transparentBackground)
            {
                text.Background = Brushes.Transparent;
            }
            panel.Children.Add(text);

            return new Border
            {
                Child = panel
            };
        }

        /// <summary>
        /// The deductions header uses a bare Border. The property, social, standard and investment
        /// headers use a white rounded card from CreateCard with different margins and icon sizes.
        /// </summary>
        private static Control CreateDeductionsHeader()
        {
            return CreateHeader(new Border(), "avares://Declaration2024/Assets/Frame 86.png", 40, new Thickness(5), "Вычеты");
        }

        private static Control CreatePropertyHeader()
        {
            return CreateHeader(CreateCard(new Thickness(15, 15, 5, 15)), "avares://Declaration2024/Assets/Component 1.png", 30, new Thickness(5), "Имущественный");
        }

        private static Control CreateSocialHeader()
        {
            return CreateHeader(CreateCard(new Thickness(5, 15, 5, 15)), "avares://Declaration2024/Assets/4.png", 34, new Thickness(5), "Социальные");
        }

        private static Control CreateStandardHeader()
        {
            // The standard header is the only one whose icon has no right margin: Thickness(5, 5,
            // 0, 5) with a 28-pixel icon.
            return CreateHeader(CreateCard(new Thickness(5, 15, 5, 15)), "avares://Declaration2024/Assets/Frame 159.png", 28, new Thickness(5, 5, 0, 5), "Стандартные");
        }

        private static Control CreateInvestmentHeader()
        {
            return CreateHeader(CreateCard(new Thickness(5, 15, 5, 15)), "avares://Declaration2024/Assets/3.png", 25, new Thickness(5), "Инвестиционные");
        }

        /// <summary>
        /// A card is a white Border with corner radius 20 and the caller's margin. The content is
        /// added later by CreateHeader.
        /// </summary>
        private static Border CreateCard(Thickness margin)
        {
            return new Border
            {
                CornerRadius = new CornerRadius(20),
                Margin = margin,
                Background = Brushes.White
            };
        }

        /// <summary>
        /// Fills the given border with a square icon (imageSize by imageSize) followed by centred
        /// text, and returns that same border instance, so the caller's card styling is kept.
        /// </summary>
        private static Border CreateHeader(Border border, string imageUri, double imageSize, Thickness imageMargin, string text)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(imageUri))),
                Width = imageSize,
                Height = imageSize,
                Margin = imageMargin
            });
            panel.Children.Add(new TextBlock
            {
                Text = text,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5)
            });
            border.Child = panel;
            return border;
        }

        /// <summary>
        /// Assigned in the parameterless constructor, so it is non-null for every constructed
        /// window.
        /// </summary>
        MostPopularNotification? MostPopularNotification;

        /// <summary>
        /// A FuncTemplate runs its lambda each time it is built, so every use gets a fresh header
        /// control instead of sharing one instance between parents.
        /// </summary>
        private static readonly FuncTemplate<Control> LongTermAssetsHeaderTemplate =
            new(() => CreateSectionHeader("avares://Declaration2024/Assets/Frame 348.png", 30d, "Долгосрочные", true));

        private static readonly FuncTemplate<Control> SecuritiesHeaderTemplate =
            new(() => CreateSectionHeader("avares://Declaration2024/Assets/2.png", 32d, "ЦБ", true));

        private static readonly FuncTemplate<Control> TaxRefundHeaderTemplate =
            new(() => CreateSectionHeader("avares://Declaration2024/Assets/Icon File.png", 40d, "Возврат налога", false));

        private static readonly FuncTemplate<Control> CertificatesHeaderTemplate =
            new(() => CreateSectionHeader("avares://Declaration2024/Assets/Icon XML.png", 40d, "Подготовка справок", false));

        /// <summary>
        /// This overload is chosen by its four arguments (string, double, string, bool). When
        /// rounded is true, the border becomes a white card with radius 20 and margin 5,15,5,15.
        /// When false, the border stays unstyled. For example, SecuritiesHeaderTemplate yields a
        /// rounded card with a 32x32 icon and the text "ЦБ".
        /// </summary>
        private static Control CreateSectionHeader(string imagePath, double imageSize, string text, bool rounded)
        {
            var border = new Border();
            if (rounded)
            {
                border.CornerRadius = new CornerRadius(20);
                border.Margin = new Thickness(5, 15, 5, 15);
                border.Background = new ImmutableSolidColorBrush(Colors.White);
            }

            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };

            panel.Children.Add(new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(imagePath))),
                Width = imageSize,
                Height = imageSize,
                Margin = new Thickness(5)
            });

            panel.Children.Add(new TextBlock
            {
                Text = text,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5)
            });

            border.Child = panel;
            return border;
        }
    }
}
