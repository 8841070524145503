/*
 * WPF status bar that shows a text and makes one of four borders visible according to a state.
 * Text and State are dependency properties whose change callbacks copy each new value into the
 * view model created in the constructor. The activation bindings then read from that view model to
 * fill the text block and to set the visibility of each border. Theme resources are applied
 * through the resource service when it can be resolved.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Controls
{
    /// <summary>
    /// Статусная панель
    /// </summary>
    public partial class StatusPanel : UserControl, IViewFor<StatusPanelViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(StatusPanelViewModel), typeof(StatusPanel));

        /// <summary>
        /// Later changes are forwarded by OnTextChanged. A value set while ViewModel is null is not
        /// copied into a view model assigned afterwards.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string),
            typeof(StatusPanel), new PropertyMetadata(OnTextChanged));

        /// <summary>
        /// Вызывается при изменении значения в зависимости
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var stat = sender as StatusPanel;
            if (stat?.ViewModel != null)
            {
                stat.ViewModel.Text = (string) e.NewValue;
            }
        }

        /// <summary>
        /// The metadata gives no default, so State starts as the zero value of StatusPanelState.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
            nameof(State), typeof(StatusPanelState),
            typeof(StatusPanel), new PropertyMetadata(OnStateChanged));

        /// <summary>
        /// Вызывается при изменении значения в зависимости
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var stat = sender as StatusPanel;
            if (stat?.ViewModel != null)
            {
                stat.ViewModel.State = (StatusPanelState)e.NewValue;
            }
        }

        public StatusPanel()
        {
            InitializeComponent();

            // Created in the constructor, so the change callbacks have a target from the first
            // assignment of Text or State.
            ViewModel = new StatusPanelViewModel();

            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel,
                        x => x.Text,
                        x => x.TextBlock.Text)
                    .DisposeWith(disposable);

                // The four borders are bound to the same State, each with its own target state, so
                // at most one of them is visible. For example, State = Warning shows WarningBorder
                // and collapses the None, Info and Error borders.
                this.OneWayBind(ViewModel,
                        x => x.State,
                        x => x.NoneBorder.Visibility,
                        x => GetVisibilityFromState(StatusPanelState.None, x))
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        x => x.State,
                        x => x.WarningBorder.Visibility,
                        x => GetVisibilityFromState(StatusPanelState.Warning, x))
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        x => x.State,
                        x => x.InfoBorder.Visibility,
                        x => GetVisibilityFromState(StatusPanelState.Info, x))
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        x => x.State,
                        x => x.ErrorBorder.Visibility,
                        x => GetVisibilityFromState(StatusPanelState.Error, x))
                    .DisposeWith(disposable);
            });

            var resourceService = Locator.Current?.GetService<Sdk.Wpf.Services.ResourceService>();
            resourceService?.SetTheme(Resources);
        }

        public StatusPanelViewModel ViewModel
        {
            get => (StatusPanelViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The explicit cast makes assigning anything other than a StatusPanelViewModel or null
            // throw InvalidCastException.
            set => ViewModel = (StatusPanelViewModel)value;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public StatusPanelState State
        {
            get => (StatusPanelState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        /// <summary>
        /// Returns Visible only on an exact match with targetState. Any other value, including one
        /// outside the four named states, gives Collapsed, and then all four borders are hidden.
        /// </summary>
        private Visibility GetVisibilityFromState(StatusPanelState targetState, StatusPanelState state)
        {
            if (targetState == state)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }
    }
}
