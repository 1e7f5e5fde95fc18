/*
 * Fills an Autofac container builder by passing it to the data layer's registrations.
 */
using Autofac;

namespace Bal
{
    public class IOCRegistrations
    {
        public static void DoRegisrations(ContainerBuilder builder)
        {
            Dal.IOCRegistrations.DoRegisrations(builder);
        }
    }
}
