/*
 * Registers the HL7 context with an Autofac builder so that code resolved within one lifetime
 * scope shares a single context instance.
 */
using Autofac;
using Dal.Mappings;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace Dal
{
    public class IOCRegistrations
    {
        public static void DoRegisrations(ContainerBuilder builder)
        {
            builder.RegisterType<HL7Context>().InstancePerLifetimeScope();
        }
    }
}
