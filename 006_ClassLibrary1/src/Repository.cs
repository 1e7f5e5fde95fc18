/*
 * Holds the caller's Entities context and returns all its order details as a list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ClassLibrary1
{
    public class Repository
    {
        private Entities _context;

        public Repository(Entities context)
        {
            this._context = context;
        }


        public List<OrderDetail> GetOrderDetails()
        {
            // ToList loads every OrderDetails row, with no filtering.
            return _context.OrderDetails.ToList();
        }

    }
}
