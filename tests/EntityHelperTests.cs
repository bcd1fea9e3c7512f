using System;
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

        private class ViewDataContainer : IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; }
        }

        private static HtmlHelper<TModel> Html<TModel>(TModel model)
        {
            return new HtmlHelper<TModel>(new ViewContext(), new ViewDataContainer { ViewData = new ViewDataDictionary<TModel>(model) });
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
    }
}
