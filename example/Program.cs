using Weldevik;
using Weldevik.Conversion;
using Weldevik.DirectoryServices.Linq;
using Weldevik.IO;
using Weldevik.Serialization;

// A conversion between types.
Console.WriteLine($"\"42\" as int: {Converter.Convert<int, string>("42")}");

// A binary round trip through a stream, in big-endian byte order.
using var stream = new MemoryStream();
var writer = new BinaryDataWriter(stream, Endianness.BigEndian);
writer.WriteInt32(0x01020304);
writer.WriteString("Weldevik");
writer.Flush();
Console.WriteLine($"bytes written: {BitConverter.ToString(stream.ToArray())}");

stream.Position = 0;
var reader = new BinaryDataReader(stream, Endianness.BigEndian);
Console.WriteLine($"read back: 0x{reader.ReadInt32():X8}, \"{reader.ReadString()}\"");

// The geometry of a material icon.
Console.WriteLine($"Home icon geometry: {Weldevik.Media.MaterialIcons.MaterialIcons.GetGeometryData(Weldevik.Media.MaterialIcons.MaterialIconKind.Home)}");
// An object round trip through the binary serializer.
var copy = Serializer.DeserializeFromByteArray<Dictionary<string, int[]>>(Serializer.SerializeToByteArray(new Dictionary<string, int[]> { ["primes"] = [2, 3, 5] }));
Console.WriteLine($"round trip: primes = {string.Join(", ", copy["primes"])}");
// An object written as JSON and read back.
var json = Serializer.SerializeToJson(new Dictionary<string, int[]> { ["primes"] = [2, 3, 5] });
Console.WriteLine($"JSON: {json.ReplaceLineEndings(" ")} -> primes[2] = {Serializer.DeserializeFromJson<Dictionary<string, int[]>>(json)["primes"][2]}");

// The entries under an LDAP path given on the command line: LDAP://host:port/DN [user password].
if (args.Length > 0)
{
    using var directory = new DirectoryContext(args[0], args.ElementAtOrDefault(1), args.ElementAtOrDefault(2));
    foreach (var entry in directory.GetQueryable<NamedEntry>())
        Console.WriteLine($"{entry.Path} ({string.Join(", ", entry.ObjectClass ?? [])})");
}

/// <summary>Any directory entry, with its classes.</summary>
[DirectoryClass(Name = "top")]
class NamedEntry : IDirectoryEntity
{
    public string Path { get; set; } = "";

    [DirectoryProperty(Name = "objectClass")]
    public string[]? ObjectClass { get; set; }
}
