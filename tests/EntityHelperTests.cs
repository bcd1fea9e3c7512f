using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Threading;
using System.Web.Mvc;
using GaldaRex.Mvc.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class EntityHelperTests
    {
        public class Appointment
        {
            [GaldaRexDateTimeDataType]
            public DateTime When { get; set; }
        }

        public class Contact
        {
            public string Name { get; set; }

            public IEnumerable<ValidationAttribute> FindValidationAttributes(Type type, string name)
            {
                return type == typeof(Contact) && name == "Name" ? new[] { new RequiredAttribute() } : new ValidationAttribute[0];
            }
        }

        private class ViewDataContainer : IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; }
        }

        private static HtmlHelper<TModel> Html<TModel>(TModel model)
        {
            return new HtmlHelper<TModel>(new ViewContext(), new ViewDataContainer { ViewData = new ViewDataDictionary<TModel>(model) });
        }

        private static AjaxHelper Ajax(object model)
        {
            return new AjaxHelper(new ViewContext(), new ViewDataContainer { ViewData = new ViewDataDictionary(model) });
        }

        [Fact]
        public void DateTimeDataTypeGetsTheCulturesFormat()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                HtmlHelper<Appointment> html = Html(new Appointment { When = new DateTime(2026, 12, 14, 19, 5, 0) });

                DataTypeAttribute attribute = EntityHelper.GetDataTypeAttributeFromExpression(html, "When");

                Assert.Equal(DataType.DateTime, attribute.DataType);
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
    }
}
