/*
 * Tests the expression and reflection helpers: turning lambdas into member paths and readable
 * text, reading attributes and values through them, and setting a property through a lambda.
 * Customer mixes a field, a property and a method so the refusal tests can feed each kind of
 * member to a helper that expects another.
 */
using System;
using System.ComponentModel.DataAnnotations;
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
            /// <summary>
            /// A public field, not a property, used to provoke the field refusals.
            /// </summary>
            public int Age;

            [StringLength(20)]
            public string Name { get; set; }

            public DateTime Created { get; set; }

            public string Greet()
            {
                return "Hi " + Name;
            }
        }

        [Fact]
        public void GetPathAndToReadableStringNameTheMembers()
        {
            Expression<Func<Order, object>> path = o => o.Customer.Created;
            Expression<Func<Order, DateTime>> created = order => order.Customer.Created;

            // The object-typed lambda wraps the DateTime access in a boxing conversion, and
            // GetPath still gives the member path without the parameter.
            Assert.Equal("Customer.Created", path.GetPath());
            // ToReadableString keeps the parameter and the last member, each followed by its type
            // name in parentheses; the Customer step between them is left out.
            Assert.Equal("order(Order).Created(DateTime)", created.ToReadableString());
        }

        [Fact]
        public void ReadsAndSetsPropertiesThroughLambdas()
        {
            Customer customer = new Customer { Name = "Ann", Created = new DateTime(2026, 1, 2) };
            Expression<Func<Customer, string>> name = c => c.Name;
            Expression<Func<Customer, string>> greet = c => c.Greet();

            Assert.Equal(20, ReflectionHelper.GetCustomAttribute<StringLengthAttribute, Customer, string>(customer, c => c.Name).MaximumLength);
            Assert.Equal("Ann", customer.GetPropValue("Name"));
            Assert.Equal(new DateTime(2026, 1, 2), customer.GetPropertyValue(c => c.Created));
            // With true, a member read straight off the parameter such as c.Name is accepted,
            // while the nested o.Customer.Created is refused further down.
            Assert.Equal("Name", name.GetPropertyInfo(true).Name);
            Assert.Equal("Greet", greet.GetMethodInfo().Name);
            Assert.Equal("Name", name.GetFieldName());
            customer.SetPropertyValue(c => c.Name, "Bob");
            Assert.Equal("Bob", customer.Name);
        }

        [Fact]
        public void LambdasOfTheWrongKindAreRefused()
        {
            Expression<Func<Customer, int>> age = c => c.Age;
            Expression<Func<Customer, string>> greet = c => c.Greet();
            Expression<Func<Order, DateTime>> created = o => o.Customer.Created;

            // The messages name the kind of member found, field or method, where a property was
            // expected.
            Assert.Contains("field", Assert.Throws<ArgumentException>(() => age.GetPropertyInfo()).Message);
            Assert.Contains("method", Assert.Throws<ArgumentException>(() => greet.GetPropertyInfo()).Message);
            Assert.Throws<ArgumentException>(() => created.GetPropertyInfo(true));
            // A field access throws InvalidOperationException here, not ArgumentException like the
            // other refusals.
            Assert.Throws<InvalidOperationException>(() => age.GetMethodInfo());
            // GetFieldName refuses a method call.
            Assert.Throws<ArgumentException>(() => greet.GetFieldName());
        }
    }
}
