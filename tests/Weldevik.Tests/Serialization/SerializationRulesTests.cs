/*
 * Runs cases through a binary-or-XML RoundTrip helper. The first checks which members a data
 * contract keeps and that its callbacks run. The second checks that a user exception keeps its
 * type and extra data through ISerializable. The third checks that an OnDeserialized method
 * declared on a base class runs once for a derived instance.
 */
using System.Runtime.Serialization;
using Weldevik.Serialization;

namespace Weldevik.Tests.Serialization;

/// <summary>The member rules, callbacks and type lookups both binary and XML rest on.</summary>
public class SerializationRulesTests
{
    public static TheoryData<string> Formats => new() { "binary", "xml" };

    private static T RoundTrip<T>(string format, T value) => format == "binary"
        ? Serializer.DeserializeFromByteArray<T>(Serializer.SerializeToByteArray(value))
        : Serializer.DeserializeFromXml<T>(Serializer.SerializeToXml(value));

    [Theory, MemberData(nameof(Formats))]
    public void DataContract_KeepsOnlyDataMembersAndRunsCallbacks(string format)
    {
        var result = RoundTrip(format, new Contract { Kept = "k", Ignored = "i", Plain = "p", NotSerialized = "n" });

        // Only Kept should survive. Ignored is dropped by IgnoreDataMember, Plain has no
        // DataMember, and NotSerialized is excluded by NonSerialized despite its DataMember.
        Assert.Equal(("k", null, null, null), (result.Kept, result.Ignored, result.Plain, result.NotSerialized));
        // OnDeserializing assigns and OnDeserialized appends, so this exact string proves that
        // both ran and in that order.
        Assert.Equal("deserializing deserialized", result.Log);
    }

    [Theory, MemberData(nameof(Formats))]
    public void ExceptionOutsideTheKnownList_KeepsItsTypeAndData(string format)
    {
        // The value is read as Exception, so the concrete CustomException type must be recorded
        // and Code restored through the serialization constructor.
        var result = RoundTrip<Exception>(format, new CustomException("custom") { Code = 7 });

        Assert.Equal(("custom", 7), (Assert.IsType<CustomException>(result).Message, ((CustomException)result).Code));
    }

    [Theory, MemberData(nameof(Formats))]
    public void InheritedCallback_RunsOnce(string format)
    {
        // Hooks is ignored when writing, so the copy starts at zero and a result of 1 means Count
        // ran once, not once per class level.
        Assert.Equal(1, RoundTrip(format, new CountedChild()).Hooks);
    }

    public class Counted
    {
        [IgnoreDataMember] public int Hooks;

        [OnDeserialized] protected void Count(StreamingContext context) => Hooks++;
    }

    public class CountedChild : Counted { }

    [DataContract]
    public class Contract
    {
        [DataMember] public string Kept { get; set; }
        [DataMember, IgnoreDataMember] public string Ignored { get; set; }
        public string Plain { get; set; }
        [DataMember, NonSerialized] public string NotSerialized;
        public string Log;

        [OnDeserializing] private void OnDeserializing(StreamingContext context) => Log = "deserializing";
        [OnDeserialized] private void OnDeserialized(StreamingContext context) => Log += " deserialized";
    }

    [Serializable]
    public class CustomException : Exception
    {
        public CustomException(string message) : base(message) { }

#pragma warning disable SYSLIB0051
        /// <summary>
        /// Reads Code under the same name GetObjectData stores it with, and base(info, context)
        /// restores the message.
        /// </summary>
        protected CustomException(SerializationInfo info, StreamingContext context) : base(info, context) => Code = info.GetInt32(nameof(Code));

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(Code), Code);
        }
#pragma warning restore SYSLIB0051

        public int Code { get; set; }
    }
}
