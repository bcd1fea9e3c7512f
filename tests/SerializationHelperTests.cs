/*
 * Round-trips a small object through the XML serializer, both as plain XML text and wrapped in
 * Base64, checking that the less-than sign is escaped in the XML yet restored on reading.
 */
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class SerializationHelperTests
    {
        public class Note
        {
            public string Text { get; set; }
            public int Number { get; set; }
        }

        [Fact]
        public void XmlRoundTripsAlsoAsBase64()
        {
            Note note = new Note { Text = "a < b", Number = 7 };

            string xml = note.Serialize();
            Note back = xml.Deserialize<Note>();
            Note fromBase64 = note.GetSerializedBase64String().GetDeserializedObjectFromBase64String<Note>();

            Assert.Contains("<Text>a &lt; b</Text>", xml);
            Assert.Equal("a < b", back.Text);
            Assert.Equal(7, fromBase64.Number);
        }
    }
}
