/*
 * Repeatedly takes one unprocessed HL7 row from the context, writes its XML to the Application
 * event log and marks it processed. Poll runs this loop on the calling thread until the token
 * source is cancelled, pausing between passes, so each pass handles at most one message.
 */
using System;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dal;

namespace Bal
{
    public class Poller
    {
        private readonly HL7Context _ctx;

        public Poller(HL7Context ctx)
        {
            _ctx = ctx;
        }

        public void Poll(CancellationTokenSource cts)
        {
            var cancellationToken = cts.Token;
            var wait = TimeSpan.Zero;

            // WaitOne returns true once cancellation is signalled, ending the loop; the first pass
            // runs at once because wait starts at zero.
            while (!cancellationToken.WaitHandle.WaitOne(wait))
            {
                try
                {
                    ProcessMessages().Wait();

                    if (cancellationToken.IsCancellationRequested) return;
                    wait = TimeSpan.FromSeconds(Constants.WaitAfterSuccessInterval);
                }
                catch (Exception)
                {
                    // Any failure is swallowed, and the loop retries after the error delay.
                    wait = TimeSpan.FromSeconds(Constants.WaitAfterErrorInterval);
                }
            }
        }

        /// <summary>
        /// Poll waits for the returned task, so its exceptions reach Poll's catch.
        /// </summary>
        private async Task ProcessMessages()
        {
            var message = await _ctx.tbl_Hl7.Where(i => i.Processed == false).FirstOrDefaultAsync();
            if (message == null) return;
            var log = new EventLog("Application") { Source = "Bal" };
            log.WriteEntry(message.XmlMessage);
            message.Processed = true;
            await _ctx.SaveChangesAsync();
        }
    }
}
