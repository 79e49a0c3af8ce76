/*
 * Checks that the numbered JSON keys of the server data land on the right ServerInfo and
 * ServerListInfo members. It also checks that IsValid reports incomplete data as false instead of
 * throwing, that a text style yields its Font and Color, and that a compulsion's base64 fields
 * decode. A last test checks that DataCodec reverses a repeating-key XOR over base64 text. Most
 * tests deserialize the one ServerJson sample afresh with Json.NET.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Xunit;

namespace Launcher.Tests
{
    public class DataTests
    {
        /// <summary>
        /// Keys 10 and 11 are text styles holding font name, size, style flags (1 is
        /// FontStyle.Bold, 0 Regular), ARGB colour and text; -65536 is the ARGB of opaque red. Keys
        /// 13 to 20 each hold their own number, so the last assertion can tell the eight fields
        /// apart.
        /// </summary>
        const string ServerJson = @"{
            ""1"": ""Test server"", ""2"": ""home.html"",
            ""3"": { ""1"": ""client.bin"" }, ""4"": { ""1"": ""patch.bin"" },
            ""5"": [ {}, {} ], ""6"": true, ""7"": {}, ""8"": true, ""9"": {},
            ""10"": { ""1"": ""Tahoma"", ""2"": 12, ""3"": 1, ""4"": -65536, ""5"": ""Notice"" },
            ""11"": { ""1"": ""Tahoma"", ""2"": 9, ""3"": 0, ""4"": -1, ""5"": ""Body"" },
            ""12"": [ { ""1"": ""View"", ""2"": ""Box"", ""3"": ""AQID"", ""4"": ""BAU="" } ],
            ""13"": 13, ""14"": 14, ""15"": 15, ""16"": 16, ""17"": 17, ""18"": 18, ""19"": 19, ""20"": 20 }";

        [Fact]
        public void ServerInfo_reads_every_key_and_its_styles_and_compulsions()
        {
            ServerInfo info = JsonConvert.DeserializeObject<ServerInfo>(ServerJson);

            Assert.Equal("Test server", info.ServerName);
            Assert.Equal("home.html", info.Homepage);
            Assert.Equal("client.bin", info.Linbin.URL);
            Assert.Equal("patch.bin", info.Patch.URL);
            // Key 5 holds two empty objects, and they still count as two addresses.
            Assert.Equal(2, info.Addresses.Count);
            Assert.True(info.UseAppcenter && info.IsSecondPassword);
            Assert.NotNull(info.Appcenter);
            Assert.NotNull(info.Music);
            Assert.Equal("Notice", info.NoticeTitle.Content);
            Assert.Equal("Body", info.NoticeContent.Content);
            Assert.Equal("Box", info.Compulsions.Single().BoxText);
            // Each field must hold the number of its own key, so a swapped key mapping shows up as
            // a reordered array.
            Assert.Equal(new[] { 13, 14, 15, 16, 17, 18, 19, 20 }, new[] { info.C_LOGOUT, info.C_LOGIN, info.C_CHANNEL, info.S_CUSTOM_MESSAGE_BOX, info.ClientSideKey, info.S_KEY, info.S_EXTENDED_PROTO_BUF, info.C_EXTENDED_PROTO_BUF });
        }

        [Fact]
        public void ServerInfo_IsValid_answers_complete_and_incomplete_data_without_throwing()
        {
            // On the blank tables every check answers with its table constant, 0, so false; the
            // missing-key cases fail if a null test no longer stands ahead of its read.
            Assert.False(JsonConvert.DeserializeObject<ServerInfo>(ServerJson).IsValid());
            // Only the name is present, so every nested object is null.
            Assert.False(JsonConvert.DeserializeObject<ServerInfo>(@"{ ""1"": ""Test server"" }").IsValid());
            // Key 3 is present but empty, so the client URL is null while the patch URL is set.
            Assert.False(JsonConvert.DeserializeObject<ServerInfo>(@"{ ""1"": ""Test server"", ""3"": {}, ""4"": { ""1"": ""patch.bin"" } }").IsValid());
            // A default-constructed instance has no members set at all.
            Assert.False(new ServerInfo().IsValid());
        }

        [Fact]
        public void ServerListInfo_is_valid_when_its_library_and_fast_ping_are()
        {
            // Valid because both the library under key 1 and the URL nested at key 2, then key 1,
            // are set.
            Assert.True(JsonConvert.DeserializeObject<ServerListInfo>(@"{ ""1"": { ""1"": ""launcher.dll"" }, ""2"": { ""1"": { ""1"": ""fastping.exe"" } } }").IsValid());
            // The fast-ping entry exists, but its inner object has no URL.
            Assert.False(JsonConvert.DeserializeObject<ServerListInfo>(@"{ ""1"": { ""1"": ""launcher.dll"" }, ""2"": { ""1"": {} } }").IsValid());
            // The fast-ping object lacks its inner entry altogether.
            Assert.False(JsonConvert.DeserializeObject<ServerListInfo>(@"{ ""1"": { ""1"": ""launcher.dll"" }, ""2"": {} }").IsValid());
        }

        [Fact]
        public void TextStyle_gives_its_font_and_colour()
        {
            TextStyleInfo style = JsonConvert.DeserializeObject<ServerInfo>(ServerJson).NoticeTitle;

            using (Font font = style.GetFont())
            {
                Assert.Equal(12f, font.Size);
                // Style value 1 from the sample becomes a bold font.
                Assert.True(font.Bold);
            }
            // Compared as ARGB integers because Color equality also compares names, and a colour
            // built from an integer is not the named Red.
            Assert.Equal(Color.Red.ToArgb(), style.GetColor().ToArgb());
        }

        [Fact]
        public void Compulsion_time_data_decodes()
        {
            CompulsionInfo compulsion = JsonConvert.DeserializeObject<ServerInfo>(ServerJson).Compulsions.Single();

            // Fields 3 and 4 of the compulsion come back decoded from base64 as raw bytes.
            Assert.Equal(new byte[] { 1, 2, 3 }, compulsion.GetTimeData());
            Assert.Equal(new byte[] { 4, 5 }, compulsion.GetResTimeData());
        }

        [Fact]
        public void DataCodec_combines_the_data_with_the_key()
        {
            byte[] key = Encoding.UTF8.GetBytes("ab");
            byte[] plain = { 10, 20, 30 };
            // The key repeats, so the third byte reuses key[0]; with 'a' = 97 and 'b' = 98 the
            // bytes become 10^97 = 107, 20^98 = 118 and 30^97 = 127.
            byte[] encoded = { (byte)(10 ^ key[0]), (byte)(20 ^ key[1]), (byte)(30 ^ key[0]) };

            // Decode takes base64 text and a string key and returns the raw bytes.
            Assert.Equal(plain, DataCodec.Decode(Convert.ToBase64String(encoded), "ab"));
        }
    }
}
