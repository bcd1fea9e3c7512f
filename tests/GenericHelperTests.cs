/*
 * Covers the generic extension methods: null, empty and default checks, array wrapping, a
 * JSON-based deep copy, and lookups of DescriptionAttribute and ResourceKey on types, enum values,
 * properties and methods. Basket and Fruit are fixtures for the attribute lookups and Person for
 * the property checks. HasNullProperty and HasNullOrEmptyProperty are checked on one object and on
 * a list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GaldaRex.Valridor;
using GaldaRex.Valridor.Attributes;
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

        [Description("A basket")]
        public class Basket
        {
            /// <summary>
            /// The constructor seeds Items, so a copy that ran it and then added the serialized
            /// items on top would hold bag twice.
            /// </summary>
            public Basket()
            {
                Items = new List<string> { "bag" };
            }

            /// <summary>
            /// Two ResourceKey attributes on one property; the test sorts the keys, so it relies on
            /// no order from GetResourceKeys.
            /// </summary>
            [ResourceKey("basket.items")]
            [ResourceKey("basket.contents")]
            public List<string> Items { get; set; }

            [ResourceKey("basket.empty")]
            public void Empty()
            {
            }
        }

        /// <summary>
        /// Pear has no attributes, so its lookups give null or an empty resource key.
        /// </summary>
        public enum Fruit
        {
            [Description("An apple")]
            [ResourceKey("fruit.apple")]
            Apple,
            Pear
        }

        [Fact]
        public void NullEmptyAndDefaultChecks()
        {
            string none = null;

            Assert.True(none.IsNull());
            Assert.True("x".IsNotNull());
            Assert.True(none.IsNullOrEmpty());
            Assert.True("".IsNullOrEmpty());
            Assert.True(new List<int>().IsNotNullOrEmpty());
            Assert.True(new int[0].IsNullOrEmpty());
            Assert.True(new[] { 1 }.IsNotNullOrEmpty());
            // Default means the type's default value, so 0 counts for int.
            Assert.True(0.IsNullOrDefault());
            Assert.True(5.IsNotNullOrDefault());
            // The element type must match exactly: a long array is not an int array.
            Assert.True(typeof(int[]).IsArray<int>());
            Assert.False(typeof(long[]).IsArray<int>());
            // A null reference becomes an empty array, not a one-element array holding null.
            Assert.Empty(none.AsArray());
            Assert.Equal(new[] { "x" }, "x".AsArray());
            Assert.True("12".IsNumber());
            Assert.False("1x".IsNumber());
        }

        [Fact]
        public void CloneJsonMakesADeepCopyWithoutDoublingConstructorLists()
        {
            Basket basket = new Basket();
            basket.Items.Add("apple");

            Basket copy = basket.CloneJson();

            // NotSame shows the list was copied, not shared; the order bag, apple shows the
            // constructor's item is not doubled.
            Assert.NotSame(basket.Items, copy.Items);
            Assert.Equal(new[] { "bag", "apple" }, copy.Items);
            // A null source gives null.
            Assert.Null(((Basket)null).CloneJson());
        }

        [Fact]
        public void AttributesAndResourceKeysOfTypesEnumValuesPropertiesAndMethods()
        {
            Assert.Equal("A basket", new Basket().GetCustomAttribute<Basket, DescriptionAttribute>().Description);
            Assert.Equal("An apple", Fruit.Apple.GetCustomAttributeFromEnum<Fruit, DescriptionAttribute>().Description);
            Assert.Null(Fruit.Pear.GetCustomAttributeFromEnum<Fruit, DescriptionAttribute>());
            Assert.Equal("fruit.apple", Fruit.Apple.GetResourceKey());
            Assert.Equal(string.Empty, Fruit.Pear.GetResourceKey());
            Assert.Equal(new[] { "basket.contents", "basket.items" }, typeof(Basket).GetProperty("Items").GetResourceKeys().OrderBy(x => x));
            Assert.Equal(new[] { "basket.empty" }, typeof(Basket).GetMethod("Empty").GetResourceKeysSafe());
        }

        [Fact]
        public void HasNullPropertyChecksAnObjectAndACollection()
        {
            Person full = new Person { Name = "Ann", City = "Delft" };
            Person empty = new Person { Name = "Bob", City = "" };
            List<Person> people = new List<Person> { full, empty };

            Assert.False(full.HasNullProperty(p => p.Name, p => p.City));
            // HasNullProperty looks only for null, so the empty City does not count;
            // HasNullOrEmptyProperty also counts the empty string.
            Assert.False(empty.HasNullProperty(p => p.Name, p => p.City));
            Assert.True(empty.HasNullOrEmptyProperty(p => p.Name, p => p.City));
            // On a list the check is true when any item has a matching property: the item with an
            // empty City makes the list count, while checking Name alone finds nothing.
            Assert.False(people.HasNullProperty(p => p.Name, p => p.City));
            Assert.True(people.HasNullOrEmptyProperty(p => p.Name, p => p.City));
            Assert.False(people.HasNullOrEmptyProperty(p => p.Name));
            // Calling either check with no property selectors at all throws ArgumentException.
            Assert.Throws<ArgumentException>(() => people.HasNullProperty<Person, string>());
            Assert.Throws<ArgumentException>(() => people.HasNullOrEmptyProperty<Person, string>());
        }
    }
}
