using System.IO.Compression;
using System.Numerics;
using System.Text.Json;
using MITEVEX.Core.Utilities;
using Xunit;

namespace Sandwich.Tests.Core;

public class CoreUtilitiesTests
{
    public class Message
    {
        public decimal Price { get; set; }
        public int? Count { get; set; }
        public string Id { get; set; }
        public bool Active { get; set; }
        public DateTime Time { get; set; }
        public DateTime? Closed { get; set; }
        public BigInteger Wei { get; set; }
        public System.Drawing.Color Colour { get; set; }
    }

    [Fact]
    public void Serializer_reads_venue_strings_and_round_trips_through_its_converters()
    {
        var json = "{\"Price\":\"1.5\",\"Count\":\"\",\"Id\":12345,\"Active\":\"true\",\"Time\":1700000000000,"
                 + "\"Closed\":\"\",\"Wei\":\"123456789012345678901234567890\",\"Colour\":\"#FF102030\"}";

        var message = SWSerializer.Deserialize<Message>(json);

        Assert.Equal(1.5m, message.Price);
        Assert.Null(message.Count);
        Assert.Equal("12345", message.Id);
        Assert.True(message.Active);
        Assert.Equal(TimeUtils.DateTimeFromMilliseconds(1700000000000), message.Time);
        Assert.Null(message.Closed);
        Assert.Equal(BigInteger.Parse("123456789012345678901234567890"), message.Wei);
        Assert.Equal(System.Drawing.Color.FromArgb(255, 0x10, 0x20, 0x30).ToArgb(), message.Colour.ToArgb());

        var again = SWSerializer.Deserialize<Message>(SWSerializer.Serialize(message));
        Assert.Equal(message.Price, again.Price);
        Assert.Equal(message.Id, again.Id);
        Assert.Equal(message.Time, again.Time);
        Assert.Equal(message.Wei, again.Wei);
        Assert.Equal(message.Colour.ToArgb(), again.Colour.ToArgb());
    }

    [Fact]
    public void Serializer_reads_german_decimals_and_rejects_words_for_integers()
    {
        Assert.Equal(1234.5m, SWSerializer.Deserialize<Message>("{\"Price\":\"1.234,5\"}").Price);
        Assert.ThrowsAny<Exception>(() => SWSerializer.Deserialize<Message>("{\"Active\":\"yes\"}"));
    }

    [Fact]
    public void Compression_zips_existing_files_by_name_and_skips_missing_ones()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var log = Path.Combine(folder, "app.log");
        File.WriteAllText(log, "App Ended.");
        var zip = Path.Combine(folder, "logs.zip");

        CompressionUtilities.CompressToZipFile(zip, [log, Path.Combine(folder, "missing.log")]);

        using var archive = ZipFile.OpenRead(zip);
        var entry = Assert.Single(archive.Entries);
        Assert.Equal("app.log", entry.FullName);
        using var reader = new StreamReader(entry.Open());
        Assert.Equal("App Ended.", reader.ReadToEnd());
    }

    [Fact]
    public void Time_helpers_convert_epochs_average_and_format_spans()
    {
        var time = new DateTime(2024, 1, 2, 3, 4, 5, 678);
        Assert.Equal(time, TimeUtils.DateTimeFromMilliseconds(TimeUtils.MillisecondsFromDateTimeUTC(time)));
        Assert.Equal(TimeUtils.DateTimeFromMilliseconds(1001), TimeUtils.GetAverageDateTime(TimeUtils.DateTimeFromMilliseconds(1003), TimeUtils.DateTimeFromMilliseconds(1000)));
        Assert.Equal(TimeUtils.DateTimeFromMilliseconds(7), TimeUtils.GetAverageDateTime(TimeUtils.DateTimeFromMilliseconds(0), TimeUtils.DateTimeFromMilliseconds(10), TimeUtils.DateTimeFromMilliseconds(11)));
        Assert.Equal("1d", TimeUtils.GetRoundedTimeStringFromSpan(TimeSpan.FromHours(25)));
        Assert.Equal("1h5s", TimeUtils.GetTimeStringFromSpan(new TimeSpan(1, 0, 5)));
    }

    [Fact]
    public void Serializer_reads_a_comma_decimal_mark_as_a_fraction()
    {
        Assert.Equal(0.5m, SWSerializer.Deserialize<Message>("{\"Price\":\"0,5\"}").Price);
    }

    public class Fill
    {
        public int Trades { get; set; }
    }

    [Fact]
    public void Typed_reflection_helper_copies_int_properties_too()
    {
        var copy = new Fill();
        MITEVEX.Engine.Utilities.Reflection.TypedReflectionHelper2<Fill>.Instance.TransferAllProperties(new Fill { Trades = 7 }, copy);
        Assert.Equal(7, copy.Trades);
    }
}
