/*
 * Holds the product shown by an AddProductButton and the command that adds one unit of it to the
 * product's order, using the operation service carried by the product itself. The command does its
 * work on a task-pool thread and completes on the main-thread scheduler. Every outcome reaches the
 * user through the operation service's notification, warning and error messages, not through the
 * command's result.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.App.Models.SailPlay;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;

namespace Plugin.App.Wpf.Controls
{
    /// <summary>
    /// Вью модель для кнопки добаления блюд
    /// <see cref="AddProductButton"/>
    /// </summary>
    public partial class AddProductButtonViewModel : ReactiveObject
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="view"></param>
        public AddProductButtonViewModel(AddProductButton view)
        {
            // The view is kept only for its Dispatcher.
            _view = view;

            // Built with CreateFromObservable, so the command counts as executing until the
            // observable from AddProduct completes. While it is executing, the bound button cannot
            // run it again.
            AddProductCommand = ReactiveCommand.CreateFromObservable(AddProduct);

            var disposable = new CompositeDisposable();

            // Subscribing to ThrownExceptions sends command errors here instead of to ReactiveUI's
            // default exception handler.
            AddProductCommand.ThrownExceptions.Subscribe(ex =>
            {
            }).DisposeWith(disposable);

            _disposables = disposable;
        }

        private readonly CompositeDisposable _disposables;
        private readonly AddProductButton _view;

        /// <summary>
        /// Продукт
        /// </summary>
        [Reactive]
        public partial AddProductItem Product { get; set; }

        /// <summary>
        /// Добавить продукт в заказ
        /// </summary>
        public ReactiveCommand<Unit, Unit> AddProductCommand { get; }

        /// <summary>
        /// Command: Добавить продукт в заказ.
        /// </summary>
        public IObservable<Unit> AddProduct()
        {
            #region Описание

            /*
             * Команда для добавления блюда
             */

            #endregion

            return Observable
                .StartAsync(() => Task.Factory.StartNew(() =>
                {
                    _view.Dispatcher.Invoke(() =>
                    {

                    });

                    // The item is added for the order's first guest, or for null when the order
                    // has no guests. The two null checks below end the command without any message
                    // to the user.
                    try
                    {
                        // Проверка наличия заказа
                        if (Product.Order == null)
                        {
                            return;
                        }

                        // Проверка наличия доступа к API
                        if (Product.OperationService == null)
                        {
                            return;
                        }

                        // Получение блюда из API
                        var product = Product.OperationService.GetProductById(Product.Id);

                        // Проверка что заказ является текущим
                        var order = Product.OperationService.GetOrderById(Product.Order.Id);

                        // Получение гостя из заказа 
                        var orderGuestItem = Product.Order.Guests.AsEnumerable().FirstOrDefault();

                        // Создание сессии для изменения
                        var editSession = Product.OperationService.CreateEditSession();

                        // Добавление блюда в заказ
                        editSession.AddOrderProductItem(
                            1,
                            product,
                            order,
                            orderGuestItem,
                            null);

                        // Проверить что у блюда есть модификаторы
                        var modifiers = Product.OperationService.GetGroupModifiers(product, null);
                        // By this point the product is already in the edit session, but returning
                        // here skips SubmitChanges. As a result, this method submits nothing for a
                        // product that has group modifiers.
                        if (modifiers.Any())
                        {
                            Product.OperationService.AddWarningMessage("Временно добавление блюд с модификаторами не доступно.");
                            return;
                        }

                        // Обновить изменения
                        Product.OperationService.SubmitChanges(Product.Credentials, editSession);

                        // Отобразить сообщение, что блюдо было добавлено
                        Product.OperationService.AddNotificationMessage($"Блюдо '{product?.Name}' было добавлено.");
                    }
                    catch (EntityNotFoundException)
                    {
                        // All three handlers show the same error text, so a missing entity, a
                        // constraint violation and any other failure look identical to the user.
                        // The exception itself is not logged here.
                        Product.OperationService.AddErrorMessage("Не удалось добавить позицию.");
                    }
                    catch (ConstraintViolationException)
                    {
                        Product.OperationService.AddErrorMessage("Не удалось добавить позицию.");
                    }
                    catch (Exception)
                    {
                        Product.OperationService.AddErrorMessage("Не удалось добавить позицию.");
                    }
                }), RxApp.MainThreadScheduler);
        }
    }
}
