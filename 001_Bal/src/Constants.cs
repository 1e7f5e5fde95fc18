/*
 * Holds the delays, in seconds, that the poller waits between passes.
 */
namespace Bal
{
    class Constants
    {
        public const double WaitAfterSuccessInterval = 5d;
        public const double WaitAfterErrorInterval = 5d;
    }
}
