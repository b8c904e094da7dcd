/*
 * Tests that encode and decode data without a scene: the big-endian StreamBuffer and
 * BitConverterBigEndian, the FCJson parser, and protobuf round trips of the rank message.
 */
using System.Collections;
using EvroLio.Utils;
using ProtoCode;
using Xunit;

public class FormatTests
{
    [Fact]
    public void StreamBufferReadsBackWhatItWroteBigEndian()
    {
        StreamBuffer writer = new StreamBuffer();
        writer.WriteByte(7);
        writer.WriteShort(-2);
        writer.WriteInt(1);
        writer.WriteLong(1L << 40);
        writer.WriteBool(true);
        writer.WriteBytes(new byte[] { 1, 2, 3 });
        writer.WriteUTFString("héllo");
        byte[] data = writer.ToArray();
        // A byte and a short fill bytes 0 to 2, so the int 1 takes bytes 3 to 6, high byte first.
        Assert.Equal(new byte[] { 0, 0, 0, 1 }, data[3..7]);

        StreamBuffer reader = new StreamBuffer(data);
        Assert.Equal(7, reader.ReadByte());
        Assert.Equal(-2, reader.ReadShort());
        Assert.Equal(1, reader.ReadInt());
        Assert.Equal(1L << 40, reader.ReadLong());
        // The bool written as true reads back as the byte 1.
        Assert.Equal(1, reader.ReadByte());
        Assert.Equal(new byte[] { 1, 2, 3 }, reader.ReadBytes());
        Assert.Equal("héllo", reader.ReadUTFString());
        // 258 is 0x0102, and 1f is 0x3F800000 in IEEE 754 single precision.
        Assert.Equal(new byte[] { 0, 0, 1, 2 }, BitConverterBigEndian.GetBytes(258));
        Assert.Equal(new byte[] { 0x3F, 0x80, 0, 0 }, BitConverterBigEndian.GetBytes(1f));
    }

    [Fact]
    public void FCJsonDecodesNestedValuesInOrder()
    {
        JsonHashtable table = (JsonHashtable)FCJson.jsonDecode("{\"z\": [1, -2.5e1, \"a\\\"b\\u0041\\n\"], \"a\": {\"t\": true, \"f\": false, \"n\": null}}");
        ArrayList list = (ArrayList)table["z"];
        Assert.Equal(new object[] { 1.0, -25.0, "a\"bA\n" }, list.ToArray());
        Hashtable inner = (Hashtable)table["a"];
        Assert.Equal(true, inner["t"]);
        Assert.Equal(false, inner["f"]);
        Assert.True(inner.ContainsKey("n") && inner["n"] == null);
        Assert.Same(list, table.ValueList[0]);
        Assert.Same(inner, table.ValueList[1]);

        // Empty, cut-off or trailing-text input decodes to null instead of throwing.
        foreach (string bad in new[] { "", "{\"a\":}", "[1,2", "{\"a\":1} x", "tru", "\"open" })
            Assert.Null(FCJson.jsonDecode(bad));
    }

    [Fact]
    public void ProtocolMessageWithRepeatedFieldSurvivesRoundTrip()
    {
        // The repeated ranksInfos field comes back with its order kept.
        S2CQueryRank sent = new S2CQueryRank { rank = 2, var = 9, maxRank = 10, lastRank = 3, awardState = 1, resetTime = 100 };
        sent.ranksInfos.Add(new RankInfo { rank = 1, nickName = "Ann", var = 12 });
        sent.ranksInfos.Add(new RankInfo { rank = 2, nickName = "Bo", var = 9 });
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        ProtoBuf.Serializer.Serialize(stream, sent);
        stream.Position = 0;
        S2CQueryRank got = ProtoBuf.Serializer.Deserialize<S2CQueryRank>(stream);
        Assert.Equal((2, 9, 10, 3, 1, 100), (got.rank, got.var, got.maxRank, got.lastRank, got.awardState, got.resetTime));
        Assert.Equal(new[] { "Ann:1:12", "Bo:2:9" }, got.ranksInfos.ConvertAll(r => r.nickName + ":" + r.rank + ":" + r.var));
    }
}
