/*
 * Checks three format features through the static Serializer. A converter registered with
 * SerializationEnvironment takes over how Money is written in XML, binary and JSON. DataFormat
 * attributes drop null members, choose enum text or number, and set the DateTime kind on read.
 * DefaultSerializationBinder maps a generic type to a name and back, and works inside XML options.
 */
using System.Text;
using Weldevik.Serialization;

namespace Weldevik.Tests.Serialization;

public class CustomFormatTests
{
    [Fact]
    public void RegisteredConverter_FormatsItsTypeInXmlBinaryAndJson()
    {
        // The asserts below look for the converter's own text in each output: amount and currency
        // separated by a space in XML and JSON, and currency|amount as UTF-8 bytes in binary.
        SerializationEnvironment.RegisterConverter(new MoneyConverter());
        var wallet = new Wallet { Cash = new Money(12.5m, "EUR") };

        var xml = Serializer.SerializeToXml(wallet);
        Assert.Contains(">12.5 EUR<", xml);
        Assert.Equal(wallet.Cash, Serializer.DeserializeFromXml<Wallet>(xml).Cash);

        var bytes = Serializer.SerializeToByteArray(wallet);
        Assert.Contains("EUR|12.5", Encoding.UTF8.GetString(bytes));
        Assert.Equal(wallet.Cash, Serializer.DeserializeFromByteArray<Wallet>(bytes).Cash);

        var json = Serializer.SerializeToJson(wallet);
        Assert.Contains("\"12.5 EUR\"", json);
        Assert.Equal(wallet.Cash, Serializer.DeserializeFromJson<Wallet>(json).Cash);
        // A Wallet with no Cash has to read back with Cash still null, not a parsed Money.
        Assert.Null(Serializer.DeserializeFromJson<Wallet>(Serializer.SerializeToJson(new Wallet())).Cash);
    }

    [Fact]
    public void DataFormat_OmitsNullsAndSetsDateKindAndEnumFormat()
    {
        // Friday is 5 in DayOfWeek, which is why the unattributed Number member is expected as
        // <Number>5</Number> while Day is written by name.
        var xml = Serializer.SerializeToXml(new Formatted { Day = DayOfWeek.Friday, Number = DayOfWeek.Friday, When = new DateTime(2020, 1, 2, 3, 4, 5) });

        Assert.DoesNotContain("<Omitted", xml);
        Assert.Contains("<Kept", xml);
        Assert.Contains("<Day>Friday</Day>", xml);
        Assert.Contains("<Number>5</Number>", xml);

        var back = Serializer.DeserializeFromXml<Formatted>(xml);
        Assert.Equal(DayOfWeek.Friday, back.Day);
        Assert.Equal(DayOfWeek.Friday, back.Number);
        // When was built with no kind (Unspecified), so Utc here can only come from the DataFormat
        // attribute on the property.
        Assert.Equal(DateTimeKind.Utc, back.When.Kind);
        Assert.Null(back.Omitted);
    }

    [Fact]
    public void DefaultSerializationBinder_NamesTypesAndResolvesThemBack()
    {
        var binder = new DefaultSerializationBinder();
        // The assembly name is discarded and BindToType receives null for it, so the type name
        // alone must carry enough to resolve the nested generic arguments.
        binder.BindToName(typeof(Dictionary<string, List<int>>), out _, out var name);
        Assert.Equal(typeof(Dictionary<string, List<int>>), binder.BindToType(null, name));

        var options = new XmlSerializationOptions { SerializationBinder = binder };
        // Content is declared as object, so the List<int> has to be written with a type name that
        // the binder can map back.
        var xml = Serializer.SerializeToXml(new Box { Content = new List<int> { 1 } }, options);
        Assert.Equal(new List<int> { 1 }, Serializer.DeserializeFromXml<Box>(xml, options).Content);
    }

    public record Money(decimal Amount, string Currency);

    public class Wallet
    {
        public Money Cash { get; set; }
    }

    public class Box
    {
        public object Content { get; set; }
    }

    public class Formatted
    {
        [DataFormat(OmitIfNull = true)] public string Omitted { get; set; }
        public string Kept { get; set; }
        [DataFormat(EnumFormat = DataEnumFormat.String)] public DayOfWeek Day { get; set; }
        public DayOfWeek Number { get; set; }
        [DataFormat(DateTimeKind = DateTimeKind.Utc)] public DateTime When { get; set; }
    }

    private sealed class MoneyConverter : SerializationConverter<Money>
    {
        /// <summary>
        /// Splits on a space: "12.5 EUR" gives amount 12.5 from index 0 and currency EUR from index
        /// 1.
        /// </summary>
        protected override Money FromString(string value) => new(decimal.Parse(value.Split(' ')[0]), value.Split(' ')[1]);
        protected override string ToString(Money value) => $"{value.Amount} {value.Currency}";
        /// <summary>
        /// The binary form puts the currency first: "EUR|12.5" split on '|' gives currency at index
        /// 0 and amount at index 1, the reverse of the string form.
        /// </summary>
        protected override Money FromByteArray(byte[] value) => new(decimal.Parse(Encoding.UTF8.GetString(value).Split('|')[1]), Encoding.UTF8.GetString(value).Split('|')[0]);
        protected override byte[] ToByteArray(Money value) => Encoding.UTF8.GetBytes($"{value.Currency}|{value.Amount}");
    }
}
