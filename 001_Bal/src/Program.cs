/*
 * Builds an Autofac container, opens a WCF ServiceHost for Service, and blocks in the resolved
 * Poller until Ctrl+C cancels its token.
 */
using System;
using System.ServiceModel;
using System.Threading;
using Autofac;

namespace Bal
{
    class Program
    {
        /// <summary>
        /// Hosts the service at the App.config endpoint and polls for messages until Ctrl+C.
        /// </summary>
        static void Main()
        {
            var builder = new ContainerBuilder();
            IOCRegistrations.DoRegisrations(builder);
            builder.RegisterType<Poller>();

            using (var container = builder.Build())
            using (var host = new ServiceHost(typeof(Service)))
            {
                host.Open();
                var cts = new CancellationTokenSource();
                // Setting e.Cancel keeps Ctrl+C from ending the process, so once Poll returns, the
                // using blocks still dispose the host and container.
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; cts.Cancel(); };
                container.Resolve<Poller>().Poll(cts);
            }
        }
    }
}
