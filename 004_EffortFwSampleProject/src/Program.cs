/*
 * Program creates an in-memory Effort connection from the SampleCpDatabase connection string,
 * gives it to the context, adds one row and saves it.
 */
using EffortFwSampleProject.Data;

namespace EffortFwSampleProject
{
    class Program
    {
        static void Main(string[] args)
        {
            // The transient in-memory database lives only as long as this connection, so saved
            // data is lost when it closes.
            var conn = Effort.EntityConnectionFactory.CreateTransient("name=SampleCpDatabase");

            var context = new SampleCpDatabase(conn);

            var dataItem = new c_specnum_reserved()
            {
                wheel_id = "value",
                wheel_year = 2014,
                specnum = 123456,
                session_id = "1a2b3c",
                multi_lock_flag = "enabled",
                next_available_number = null
            };

            context.c_specnum_reserved.Add(dataItem);

            // Inserts the row into the in-memory store rather than a real database.
            context.SaveChanges();
        }
    }
}
