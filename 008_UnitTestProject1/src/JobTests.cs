/*
 * Integration tests for the message path and one repository. A message accepted by Service,
 * whether over a WCF basic HTTP endpoint or by a direct call, must land as an unprocessed HL7 row.
 * A Poller resolved from Autofac must then log that message's XML to the Application event log and
 * mark the row processed. The Poller must also keep running through database failures until it is
 * cancelled. A last test checks that Repository returns the saved order details.
 */
using System;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Bal;
using ClassLibrary1;
using Dal;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Shared;

namespace UnitTestProject1
{
    [TestClass]
    public class JobTests
    {
        [TestMethod]
        public void AcceptMessageOverWcfStoresAnUnprocessedRow()
        {
            var address = new EndpointAddress("http://localhost:8734/Bal/Service");
            using (var host = new ServiceHost(typeof(Service)))
            {
                host.AddServiceEndpoint(typeof(IService), new BasicHttpBinding(), address.Uri);
                host.Open();
                // The call goes through the HTTP host opened above, so the Message checked below
                // is the one deserialized from the reply.
                var answer = ChannelFactory<IService>.CreateChannel(new BasicHttpBinding(), address).AcceptMessage(Guid.NewGuid(), "MSH|A", "<a/>");

                var row = new HL7Context().tbl_Hl7.Single(m => m.Id == answer.Id);
                Assert.IsFalse(row.Processed);
                Assert.AreEqual("MSH|A<a/>", row.Hl7RawMessage + row.XmlMessage);
                Assert.AreEqual("MSH|A<a/>", answer.Hl7RawMessage + answer.XmlMessage);
            }
        }

        [TestMethod]
        public void PollLogsTheXmlOfUnprocessedMessagesAndMarksThemProcessed()
        {
            // The Guid makes the logged text unique to this run, so event log entries from earlier
            // runs cannot satisfy the final assertion.
            var xml = "<msg>" + Guid.NewGuid() + "</msg>";
            var id = new Service().AcceptMessage(Guid.NewGuid(), "MSH|A", xml).Id;
            var builder = new ContainerBuilder();
            Bal.IOCRegistrations.DoRegisrations(builder);
            builder.RegisterType<Poller>();
            var cts = new CancellationTokenSource();
            var poll = Task.Run(() => builder.Build().Resolve<Poller>().Poll(cts));

            var ctx = new HL7Context();
            // Waits at most 150 × 100 ms = 15 s. AsNoTracking makes each check read the stored row
            // rather than the copy this context cached on the first pass.
            for (var i = 0; i < 150 && !ctx.tbl_Hl7.AsNoTracking().Single(m => m.Id == id).Processed; i++) Thread.Sleep(100);
            cts.Cancel();

            // Poll must return within one second of cancellation, and the log is searched only
            // after that.
            Assert.IsTrue(poll.Wait(1000));
            Assert.IsTrue(new EventLog("Application").Entries.Cast<EventLogEntry>().Any(e => e.Source == "Bal" && e.Message == xml));
        }

        [TestMethod]
        public void PollKeepsGoingWhenTheDatabaseFails()
        {
            var failing = new HL7Context();
            // A disposed context makes the poller's database calls fail.
            failing.Dispose();
            var cts = new CancellationTokenSource();
            var poll = Task.Run(() => new Poller(failing).Poll(cts));

            // If the task is still running after a second, Poll absorbed the failures instead of
            // ending, and only cancellation stops it.
            Assert.IsFalse(poll.Wait(1000));
            cts.Cancel();
            Assert.IsTrue(poll.Wait(1000));
        }

        [TestMethod]
        public void GetOrderDetailsReturnsEverySavedOrderDetail()
        {
            var context = new Entities();
            context.OrderDetails.Add(new OrderDetail());
            context.OrderDetails.Add(new OrderDetail());
            context.SaveChanges();

            // Expects exactly ids 1 and 2 in this order, so it holds only when the OrderDetails
            // table starts empty and keys count up from 1.
            CollectionAssert.AreEqual(new[] { 1, 2 }, new Repository(new Entities()).GetOrderDetails().Select(d => d.Id).ToArray());
        }
    }
}
