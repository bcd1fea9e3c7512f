/*
 * Tests EntityHelper's reflection over model objects: reading values and types along dotted paths
 * with list indexes, finding primary keys, sorting, ordering queries by a property named in text,
 * and reading display and validation attributes through MVC HtmlHelper and AjaxHelper instances
 * built around a model. The nested classes are small fixture models, each shaped for one rule, and
 * the two factory methods wrap a model in view data the helpers read from.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Services.Common;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.Mvc;
using GaldaRex.Mvc.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class EntityHelperTests
    {
        /// <summary>
        /// GaldaRexDateTimeDataType gives the property a DateTime data type whose display format
        /// follows the current culture.
        /// </summary>
        public class Appointment
        {
            [GaldaRexDateTimeDataType]
            public DateTime When { get; set; }
        }

        /// <summary>
        /// DataServiceKey names the key property explicitly, so the key need not follow any naming
        /// pattern.
        /// </summary>
        [DataServiceKey("Code")]
        public class Product
        {
            public int Code { get; set; }
        }

        /// <summary>
        /// Names a composite key, which GetPrimaryKeyPropertyName refuses with an
        /// ApplicationException.
        /// </summary>
        [DataServiceKey("Code,Shop")]
        public class StockItem
        {
        }

        /// <summary>
        /// No key attribute: GetPrimaryKeyPropertyName returns an empty string for this type, yet
        /// GetPrimaryKeyValueAsInt still reads ORDER_ID, the type name followed by _ID.
        /// </summary>
        public class Order
        {
            public int ORDER_ID { get; set; }
        }

        public class Line
        {
            public string Name { get; set; }
            public decimal Price { get; set; }
        }

        /// <summary>
        /// DisplayOrderComputed decides the sort ahead of Name: with orders 1 and 2, the item named
        /// z still comes first.
        /// </summary>
        public class Ranked
        {
            public int DisplayOrderComputed { get; set; }
            public string Name { get; set; }
        }

        public class Invoice
        {
            public List<Line> Lines { get; set; }
            public List<int> Counts { get; set; }
        }

        public class Address
        {
            public string City { get; set; }
        }

        /// <summary>
        /// Contact carries validation two ways: attributes on Age, and FindValidationAttributes,
        /// through which the tests find Required on Name although Name has no attribute.
        /// </summary>
        public class Contact
        {
            [Required]
            [Range(1, 120)]
            public int Age { get; set; }

            public string Name { get; set; }
            public Address Address { get; set; }

            /// <summary>
            /// Supplies a Required rule only for Name on Contact and an empty set for every other
            /// type and member, so Address.City gets none.
            /// </summary>
            public IEnumerable<ValidationAttribute> FindValidationAttributes(Type type, string name)
            {
                return type == typeof(Contact) && name == "Name" ? new[] { new RequiredAttribute() } : new ValidationAttribute[0];
            }
        }

        /// <summary>
        /// Minimal IViewDataContainer so a helper can be built without a controller or view.
        /// </summary>
        private class ViewDataContainer : IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; }
        }

        /// <summary>
        /// Builds a typed HtmlHelper over a bare ViewContext with the model placed in its view
        /// data.
        /// </summary>
        private static HtmlHelper<TModel> Html<TModel>(TModel model)
        {
            return new HtmlHelper<TModel>(new ViewContext(), new ViewDataContainer { ViewData = new ViewDataDictionary<TModel>(model) });
        }

        /// <summary>
        /// Untyped counterpart, so each lookup is also checked from the model's runtime type
        /// through an AjaxHelper.
        /// </summary>
        private static AjaxHelper Ajax(object model)
        {
            return new AjaxHelper(new ViewContext(), new ViewDataContainer { ViewData = new ViewDataDictionary(model) });
        }

        [Fact]
        public void DateTimeDataTypeGetsTheCulturesFormat()
        {
            // The expected format depends on culture, so the test pins the invariant culture and
            // restores the previous one in finally even when an assertion fails.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                HtmlHelper<Appointment> html = Html(new Appointment { When = new DateTime(2026, 12, 14, 19, 5, 0) });

                DataTypeAttribute attribute = EntityHelper.GetDataTypeAttributeFromExpression(html, "When");

                Assert.Equal(DataType.DateTime, attribute.DataType);
                // Under the invariant culture the format is month, day, four-digit year and a
                // 24-hour time, which the formatted value below follows.
                Assert.Equal("MM/dd/yyyy HH:mm", attribute.DisplayFormat.DataFormatString);
                Assert.Equal("12/14/2026 19:05", EntityHelper.GetFormattedPropertyStringValue(html.ViewData.Model, "When"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RequiredFromTheModelsRulesThroughAnAjaxHelper()
        {
            Assert.True(EntityHelper.GetRequiredAttributeFromExpression(Ajax(new Contact()), "Name"));
        }

        [Fact]
        public void PrimaryKeyByDataServiceKeyOrTypeNameId()
        {
            List<Product> products = new List<Product> { new Product { Code = 7 }, new Product { Code = 8 } };

            Assert.Equal("Code", EntityHelper.GetPrimaryKeyPropertyName(typeof(Product)));
            Assert.Equal(string.Empty, EntityHelper.GetPrimaryKeyPropertyName(typeof(Order)));
            Assert.Throws<ApplicationException>(() => EntityHelper.GetPrimaryKeyPropertyName(typeof(StockItem)));
            Assert.Equal(7, EntityHelper.GetPrimaryKeyValueAsInt(new Product { Code = 7 }));
            Assert.Equal(9, EntityHelper.GetPrimaryKeyValueAsInt(new Order { ORDER_ID = 9 }));
            // Line has neither a key attribute nor a type-name key, so its key value reads as 0.
            Assert.Equal(0, EntityHelper.GetPrimaryKeyValueAsInt(new Line()));
            // Matching is by key, not by reference: a new Product with Code 8 is found at index 1.
            Assert.Equal(1, EntityHelper.IndexOf(products, new Product { Code = 8 }));
            // Looking up 5, which matches no product, gives -1.
            Assert.Equal(-1, EntityHelper.IndexOf(products, 5));
        }

        [Fact]
        public void WalksAPathWithIndexes()
        {
            Invoice invoice = new Invoice { Lines = new List<Line> { new Line { Name = "a" }, new Line { Name = "b", Price = 2.5m } } };

            Assert.Equal("b", EntityHelper.GetProperty(invoice, "Lines[1].Name"));
            // A null list on the path yields null instead of throwing.
            Assert.Null(EntityHelper.GetProperty(new Invoice(), "Lines[0].Name"));
            Assert.Throws<ArgumentNullException>(() => EntityHelper.GetProperty(invoice, ""));
            // GetPropertyType walks declared types without an instance, so it can step onto the
            // list's own Count member.
            Assert.Equal(typeof(int), EntityHelper.GetPropertyType(typeof(Invoice), "Lines.Count"));
            // Unknown names differ by helper: the type walk throws ArgumentException, while
            // GetProperty on an instance returns null.
            Assert.Throws<ArgumentException>(() => EntityHelper.GetPropertyType(typeof(Invoice), "Lines.Nope"));
            // The formatted value follows the current culture's decimal format, hence the expected
            // text built with ToString.
            Assert.Equal(2.5m.ToString(), EntityHelper.GetFormattedPropertyStringValue(invoice, "Lines[1].Price"));
            Assert.Null(EntityHelper.GetProperty(invoice, "Lines[1].Nope"));
            // An index may end the path, reading an element of a list of plain values.
            Assert.Equal(4, EntityHelper.GetProperty(new Invoice { Counts = new List<int> { 3, 4 } }, "Counts[1]"));
            // The container type is the type that owns the last member, here Line for Name.
            Assert.Equal(typeof(Line), invoice.GetContainerTypeFromExpression("Lines[1].Name"));
        }

        [Fact]
        public void SortPutsNullsLastAndBreaksTies()
        {
            Line a = new Line { Name = "a" }, b = new Line { Name = "b" }, c = new Line();
            Invoice first = new Invoice { Lines = new List<Line> { a } }, second = new Invoice { Lines = new List<Line> { b } }, empty = new Invoice();
            Ranked one = new Ranked { DisplayOrderComputed = 1, Name = "z" }, two = new Ranked { DisplayOrderComputed = 2, Name = "a" };

            // Null items go last, while an item whose Name is null sorts before one named a, as
            // the last assertion shows.
            Assert.Equal(new[] { a, b, null }, EntityHelper.Sort(new[] { null, b, a }));
            // With a path, items compare by the value found there; the Invoice with no Lines has
            // nothing at the path and goes last.
            Assert.Equal(new[] { first, second, empty }, EntityHelper.Sort(new[] { empty, second, first }, "Lines[0]"));
            Assert.Equal(new[] { one, two }, EntityHelper.Sort(new[] { two, one }));
            Assert.Equal(new[] { c, a }, EntityHelper.Sort(new[] { a, c }));
        }

        [Fact]
        public void ViewHelpersReadTheModelThroughHtmlAndAjaxHelpers()
        {
            Contact contact = new Contact { Age = 30, Name = "Ann", Address = new Address { City = "Delft" } };
            HtmlHelper<Contact> html = Html(contact);
            AjaxHelper ajax = Ajax(contact);

            Assert.Equal("Delft", html.GetPropertyValueFromExpression(c => c.Address.City));
            Assert.Equal("Delft", EntityHelper.GetPropertyValueFromExpression<string>(html, "Address.City"));
            Assert.Equal(30, EntityHelper.GetPropertyValueFromExpression<int>(ajax, "Age"));
            Assert.Equal(typeof(string), EntityHelper.GetPropertyTypeFromExpression(html, "Address.City"));
            // An empty expression names the model itself.
            Assert.Equal(typeof(Contact), EntityHelper.GetPropertyTypeFromExpression(ajax, ""));
            Assert.Equal(typeof(Address), contact.GetContainerTypeFromExpression(c => c.Address.City));
            Assert.Equal(typeof(Contact), contact.GetContainerTypeFromExpression("Age"));
            Assert.Equal("City", EntityHelper.GetMemberInfoFromExpression(html, "Address.City").Name);
            // An unknown member gives null rather than throwing.
            Assert.Null(EntityHelper.GetMemberInfoFromExpression(ajax, "Nope"));
            Assert.Equal("City", EntityHelper.GetFieldNameFromExpression<Contact, string>(c => c.Address.City));
            Assert.Equal(120, EntityHelper.GetRangeAttributeFromExpression(ajax, "Age").Maximum);
            Assert.True(EntityHelper.GetRequiredAttributeFromExpression(html, "Age"));
            // Address.City is not required: it has no attribute and no rule is supplied for it.
            Assert.False(EntityHelper.GetRequiredAttributeFromExpression(ajax, "Address.City"));
            Assert.NotNull(EntityHelper.GetValidationAttributeFromExpression<RequiredAttribute>(html, "Name"));
            Assert.Null(EntityHelper.GetValidationAttributeFromExpression<RequiredAttribute>(ajax, "Address.City"));
        }

        [Fact]
        public void OrderByAPropertyPathNamedAsText()
        {
            IQueryable<Line> lines = new[] { new Line { Name = "b", Price = 1 }, new Line { Name = "a", Price = 1 }, new Line { Name = "c", Price = 2 } }.AsQueryable();
            IQueryable<Invoice> invoices = new[] { new Invoice { Lines = new List<Line> { null, null } }, new Invoice { Lines = new List<Line>() } }.AsQueryable();

            // Price descending puts c first; a and b share price 1 and fall back to Name
            // ascending, giving a before b.
            Assert.Equal("cab", string.Concat(lines.OrderByDescending("Price").ThenBy("Name").Select(l => l.Name)));
            // Both directions reversed: b and a share price 1 and go by Name descending, and c
            // with price 2 comes last.
            Assert.Equal("bac", string.Concat(lines.OrderBy("Price").ThenByDescending("Name").Select(l => l.Name)));
            // A path may run through a list to its Count: the empty list (0) comes before the list
            // of two null items (2), whose items are never read.
            Assert.Equal(new[] { 0, 2 }, invoices.OrderBy("Lines.Count").Select(i => i.Lines.Count));
        }

        [Fact]
        public void GetExpressionAsIDStringReplacesDotsAndBrackets()
        {
            // Dots and both brackets each become an underscore, so the index 2 ends up between an
            // underscore and two underscores.
            Assert.Equal("Lines_2__Name", EntityHelper.GetExpressionAsIDString("Lines[2].Name"));
        }
    }
}
