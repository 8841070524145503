/*
 * Checks UserPrivilegeViewModel against the local SailPlay server. Each test starts the server and
 * a plug-in on an empty in-memory host, resolves the view model with an order carrying a phone,
 * runs LoadPrivilegeCommand and inspects PrivilegeItems. A known phone fills the items in the
 * order the server lists them; an unknown phone leaves them null and sends the error to
 * ThrownExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using Autofac;
using Plugin.App;
using Plugin.App.Wpf.ViewModels.Loyalty;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Xunit;

namespace Plugin.Tests
{
    [Collection("SailPlay")]
    public class UserPrivilegeTests
    {
        private static UserPrivilegeViewModel ViewModel(string phone)
        {
            // The immediate scheduler runs main-thread work at once on the test thread, so its
            // results are visible when Execute().Wait() returns.
            RxApp.MainThreadScheduler = Scheduler.Immediate;
            // Autofac matches these typed parameters by their declared types, IOrder and IScreen;
            // any other constructor arguments come from the container.
            return PluginContext.Container.Resolve<UserPrivilegeViewModel>(
                TypedParameter.From<IOrder>(new Order { CustomerPhone = phone }),
                TypedParameter.From<IScreen>(new AppRouterScreen(new DependencyObject())));
        }

        [Fact]
        public void LoadsPrivilegesOfOrderCustomer()
        {
            using (SendOrdersTests.StartSailPlay())
            using (new SailPlayPlugin(new InMemoryOperationService()))
            {
                var viewModel = ViewModel("79161234567");
                viewModel.LoadPrivilegeCommand.Execute().Wait();

                // The expected names are the ones StartSailPlay gives KnownPhone, in the same
                // order.
                Assert.Equal(new[] { "Скидка 5%", "Бесплатный кофе" }, viewModel.PrivilegeItems.Select(item => item.Name));
            }
        }

        [Fact]
        public void UnknownCustomerErrorComesThroughThrownExceptions()
        {
            using (SendOrdersTests.StartSailPlay())
            using (new SailPlayPlugin(new InMemoryOperationService()))
            {
                var viewModel = ViewModel("79990000000");
                var errors = new List<Exception>();
                viewModel.LoadPrivilegeCommand.ThrownExceptions.Subscribe(errors.Add);

                // The failed execution throws to the caller of Wait as well as reaching
                // ThrownExceptions.
                Assert.ThrowsAny<Exception>(() => viewModel.LoadPrivilegeCommand.Execute().Wait());

                Assert.Null(viewModel.PrivilegeItems);
                // Exactly one error must arrive, and the server's message reaches it through the
                // client's InvalidOperationException text.
                Assert.Contains("user not found", Assert.Single(errors).Message);
            }
        }
    }
}
