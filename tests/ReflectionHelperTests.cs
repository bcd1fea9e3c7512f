using System;
using System.Linq.Expressions;
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class ReflectionHelperTests
    {
        public class Order
        {
            public Customer Customer { get; set; }
        }

        public class Customer
        {
            public DateTime Created { get; set; }
        }

        [Fact]
        public void GetPathAndToReadableStringNameTheMembers()
        {
            Expression<Func<Order, object>> path = o => o.Customer.Created;
            Expression<Func<Order, DateTime>> created = order => order.Customer.Created;

            Assert.Equal("Customer.Created", path.GetPath());
            Assert.Equal("order(Order).Created(DateTime)", created.ToReadableString());
        }
    }
}
