/*
 * Routable view model that loads the loyalty privileges of the customer attached to an order.
 * LoadPrivilege gets the customer's phone from the order and, on a task-pool thread, asks the
 * loyalty user service for the privileges tied to that phone. The command's result is exposed as
 * PrivilegeItems on the main-thread scheduler, and any failure is logged rather than raised. The
 * constructor does not run the command; the caller must execute it.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using Plugin.App.Interfaces;
using Plugin.App.Models.SailPlay;
using ReactiveUI;
using Resto.Front.Api.Data.Orders;
using Serilog;
using Splat;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Wpf.ViewModels.Loyalty
{
    public class UserPrivilegeViewModel : ReactiveObject, IRoutableViewModel
    {
        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;
        private readonly IOrderUserService _orderUserService;
        private readonly ISailPlayUserService _sailPlayUserService;
        private readonly IOrder _order;
        private readonly ObservableAsPropertyHelper<IEnumerable<UserPrivilegeItem>> _privilegeItems;

        public UserPrivilegeViewModel(
            ILogger logger, 
            IOrderUserService orderUserService, 
            ISailPlayUserService sailPlayUserService, 
            IOrder order, 
            IScreen screen)
        {
            _logger = logger;
            _orderUserService = orderUserService;
            _sailPlayUserService = sailPlayUserService;
            _order = order;

            HostScreen = screen;

            LoadPrivilegeCommand = ReactiveCommand.CreateFromObservable<IEnumerable<UserPrivilegeItem>>(LoadPrivilege);
            // PrivilegeItems is null until the first run of LoadPrivilegeCommand succeeds, and
            // each later success replaces it.
            _privilegeItems = LoadPrivilegeCommand.ToProperty(this, x => x.PrivilegeItems, scheduler: RxApp.MainThreadScheduler);

            var disposable = new CompositeDisposable();

            LoadPrivilegeCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }).DisposeWith(disposable);

            _disposables = disposable;
        }

        /// <summary>
        /// Uses an `as` cast, so if HostScreen is not an AppRouterScreen this getter throws
        /// NullReferenceException.
        /// </summary>
        public Dispatcher Dispatcher =>
            (HostScreen as Sdk.Wpf.ViewModels.AppRouterScreen).View.Dispatcher;

        public string UrlPathSegment => "OrdersHistoryView";

        public IScreen HostScreen { get; }

        public IEnumerable<UserPrivilegeItem> PrivilegeItems => _privilegeItems.Value;

        public ReactiveCommand<Unit, IEnumerable<UserPrivilegeItem>> LoadPrivilegeCommand { get; }
        
        public IObservable<IEnumerable<UserPrivilegeItem>> LoadPrivilege()
        {
            #region Описание

            /*
             * Команда для получения привилегий постоянного клиента
             */

            #endregion

            return Observable
                .StartAsync(() => System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // The phone lookup and the privilege request run one after the other on the
                    // same background thread. Whatever the service returns, null included, becomes
                    // PrivilegeItems.
                    var phone = _orderUserService.GetUserPhone(_order);
                    var privileges = _sailPlayUserService.GetUserPrivilegesByPhone(phone);

                    return privileges;
                }), RxApp.MainThreadScheduler);
        }
    }
}
