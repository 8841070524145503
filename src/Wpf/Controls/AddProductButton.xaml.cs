/*
 * WPF view of one product tile that shows the product's name and price and runs its view model's
 * add command. The view model is created in the constructor, and the Product dependency property
 * forwards each new value into it, so the bindings read the product from the view model and not
 * from the property itself. Bindings are created on activation and disposed with it. A blank name
 * hides the button and shows the empty placeholder instead.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Plugin.App.Models.SailPlay;
using ReactiveUI;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.Exceptions;
using Splat;

namespace Plugin.App.Wpf.Controls
{
    /// <summary>
    /// Кнопка для добавления продукта
    /// </summary>
    public partial class AddProductButton : UserControl, IViewFor<AddProductButtonViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(AddProductButtonViewModel), typeof(AddProductButton));

        /// <summary>
        /// Has a change callback, so a Product assigned from XAML or from code reaches the view
        /// model.
        /// </summary>
        public static readonly DependencyProperty ProductProperty = DependencyProperty.Register(
            nameof(Product), typeof(AddProductItem),
            typeof(AddProductButton), new PropertyMetadata(OnProductChanged));

        /// <summary>
        /// Вызывается при изменении значения в зависимости
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnProductChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var addProduct = sender as AddProductButton;
            // If ViewModel is null, the new value is dropped, and a view model assigned later does
            // not receive the current Product.
            if (addProduct?.ViewModel != null)
            {
                addProduct.ViewModel.Product = (AddProductItem) e.NewValue;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public AddProductButton()
        {
            InitializeComponent();
            ViewModel = new AddProductButtonViewModel(this);

            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel,
                        x => x.Product.Name,
                        x => x.ProductNameTextBlock.Text)
                    .DisposeWith(disposable);

                // The "0.0" format keeps one decimal place: 3 shows as "3.0" and 12.34 as "12.3".
                this.OneWayBind(ViewModel,
                        x => x.Product.Price,
                        x => x.ProductPriceTextBlock.Text, 
                        x => x.ToString("0.0"))
                    .DisposeWith(disposable);

                // MainButton and EmptyBorder use opposite conditions on the same name, so exactly
                // one of them is visible for any name, null included.
                this.OneWayBind(ViewModel,
                        x => x.Product.Name,
                        x => x.MainButton.Visibility, 
                        x => string.IsNullOrWhiteSpace(x) ? Visibility.Collapsed : Visibility.Visible)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        x => x.Product.Name,
                        x => x.EmptyBorder.Visibility, 
                        x => string.IsNullOrWhiteSpace(x) ? Visibility.Visible : Visibility.Collapsed)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, 
                        x => x.AddProductCommand, 
                        x => x.MainButton)
                    .DisposeWith(disposable);
            });

            // If the locator or the resource service is absent, the control keeps its own
            // resources and no theme is applied.
            var resourceService = Locator.Current?.GetService<Sdk.Wpf.Services.ResourceService>();
            resourceService?.SetTheme(Resources);
        }

        public AddProductButtonViewModel ViewModel
        {
            get => (AddProductButtonViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The explicit cast makes assigning anything other than an AddProductButtonViewModel
            // or null throw InvalidCastException.
            set => ViewModel = (AddProductButtonViewModel)value;
        }
        
        public AddProductItem Product
        {
            get => (AddProductItem)GetValue(ProductProperty);
            set => SetValue(ProductProperty, value);
        }
    }
}
