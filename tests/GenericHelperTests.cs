using System;
using System.Collections.Generic;
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class GenericHelperTests
    {
        private class Person
        {
            public string Name { get; set; }
            public string City { get; set; }
        }

        [Fact]
        public void HasNullPropertyChecksAnObjectAndACollection()
        {
            Person full = new Person { Name = "Ann", City = "Delft" };
            Person empty = new Person { Name = "Bob", City = "" };
            List<Person> people = new List<Person> { full, empty };

            Assert.False(full.HasNullProperty(p => p.Name, p => p.City));
            Assert.False(empty.HasNullProperty(p => p.Name, p => p.City));
            Assert.True(empty.HasNullOrEmptyProperty(p => p.Name, p => p.City));
            Assert.False(people.HasNullProperty(p => p.Name, p => p.City));
            Assert.True(people.HasNullOrEmptyProperty(p => p.Name, p => p.City));
            Assert.False(people.HasNullOrEmptyProperty(p => p.Name));
            Assert.Throws<ArgumentException>(() => people.HasNullProperty<Person, string>());
            Assert.Throws<ArgumentException>(() => people.HasNullOrEmptyProperty<Person, string>());
        }
    }
}
