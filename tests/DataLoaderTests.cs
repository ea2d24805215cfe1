/*
 * Tests DataLoader against real folders built by DataFolder. They cover checking a folder's
 * top-level entries, the order chats are read in, how a message's content type is picked,
 * timestamp conversion and merging a chat spread over several files. Each test points the shared
 * static DataDirectory at its own temporary folder before calling the loader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Facebook_Data_Viewer.Tests
{
    public class DataLoaderTests
    {
        [Fact]
        public void ValidateDirectoryAcceptsMessagesAndRefusesAnEmptyFolder()
        {
            using (DataFolder folder = new DataFolder())
            {
                Directory.CreateDirectory(Path.Combine(folder.Root, "messages"));
                DataLoader.DataDirectory = folder.Root;
                // ValidateDirectory returns the names it found, and a folder holding only messages
                // is enough to be valid.
                Assert.Equal(new[] { "messages" }, DataLoader.ValidateDirectory());
                Assert.True(DataLoader.IsValid);

                // One level down there is no recognised entry, so the result is empty and IsValid
                // turns false.
                DataLoader.DataDirectory = Path.Combine(folder.Root, "messages");
                Assert.Empty(DataLoader.ValidateDirectory());
                Assert.False(DataLoader.IsValid);
            }
        }

        [Fact]
        public void LoadChatsReadsInboxThenArchivedThreads()
        {
            using (DataFolder folder = new DataFolder())
            {
                // The archived chat is written first, so the asserted order of Alice before Bob
                // comes from the loader reading inbox before archived_threads, not from the order
                // of writes.
                folder.WriteChat("archived_threads", "bob_2", "Bob", "{'sender_name':'Bob','timestamp_ms':2,'content':'bye'}");
                folder.WriteChat("inbox", "alice_1", "Alice", "{'sender_name':'Me','timestamp_ms':2,'content':'b'},{'sender_name':'Alice','timestamp_ms':1,'content':'a'}");
                DataLoader.DataDirectory = folder.Root;

                var chats = DataLoader.LoadChats();

                Assert.Equal(new[] { "Alice", "Bob" }, chats.Select(c => c.Title));
                Assert.Equal(new[] { "Alice", "Me" }, chats[0].Participants);
                Assert.Equal(new[] { 2, 1 }, chats.Select(c => c.Messages.Count));
            }
        }

        /// <summary>Loads one inbox chat holding the given messages, in file order.</summary>
        private static List<DataLoader.Message> LoadMessages(DataFolder folder, params string[] messages)
        {
            // Every message gets the same sender and timestamp, so only the fields passed in
            // decide its content type.
            folder.WriteChat("inbox", "a_1", "A", string.Join(",", messages.Select(m => "{'sender_name':'A','timestamp_ms':1500000000000," + m + "}")));
            // WriteChat creates only inbox, so archived_threads is created empty to make both box
            // folders exist for LoadChats.
            Directory.CreateDirectory(Path.Combine(folder.Root, "messages", "archived_threads"));
            DataLoader.DataDirectory = folder.Root;
            List<DataLoader.Message> loaded = DataLoader.LoadChats().Single().Messages;
            // The loader returns a chat's messages in reverse of file order, so reversing lets
            // callers index results in the order they passed them.
            loaded.Reverse();
            return loaded;
        }

        [Fact]
        public void MessageTypeFollowsTheOrderOfTheChecks()
        {
            using (DataFolder folder = new DataFolder())
            {
                // The rows pair fields so that the expected types show which check wins: content
                // beats photos, a share with content is Share, and a share without content falls
                // through to Unknown.
                var m = LoadMessages(folder,
                    "'content':'plain'",
                    "'content':'with photo','photos':[{'uri':'x.jpg'}]",
                    "'content':'read','share':{'link':'http://a/'}",
                    "'share':{'link':'http://b/'}",
                    "'sticker':{'uri':'s.png'}",
                    "'photos':[{'uri':'p1'},{'uri':'p2'}]",
                    "'gifs':[{'uri':'g1'},{'uri':'g2'}]",
                    "'audio_files':[{'uri':'a1'},{'uri':'a2'}]",
                    "'videos':[{'uri':'v1'},{'uri':'v2'}]");

                Assert.Equal(new[] { DataLoader.MessageType.Text, DataLoader.MessageType.Text, DataLoader.MessageType.Share, DataLoader.MessageType.Unknown,
                    DataLoader.MessageType.Sticker, DataLoader.MessageType.Photo, DataLoader.MessageType.Gif, DataLoader.MessageType.Audio, DataLoader.MessageType.Video },
                    m.Select(x => x.ContentType).ToArray());
                Assert.Equal("plain", ((DataLoader.MessageContentText)m[0].Content).Text);
                Assert.Equal("with photo", ((DataLoader.MessageContentText)m[1].Content).Text);
                var share = (DataLoader.MessageContentShare)m[2].Content;
                Assert.Equal(new[] { "read", "http://a/" }, new[] { share.Text, share.Link });
                // Unknown keeps the whole message as JSON text, so it is compared by structure
                // rather than as a string, which would depend on spacing and quotes.
                Assert.True(JToken.DeepEquals(JObject.Parse("{'sender_name':'A','timestamp_ms':1500000000000,'share':{'link':'http://b/'}}"),
                    JObject.Parse(((DataLoader.MessageContentUnknown)m[3].Content).Object)));
                Assert.Equal("s.png", ((DataLoader.MessageContentSticker)m[4].Content).Uri);
                Assert.Equal(new[] { "p1", "p2" }, ((DataLoader.MessageContentPhoto)m[5].Content).Uris);
                Assert.Equal(new[] { "g1", "g2" }, ((DataLoader.MessageContentGif)m[6].Content).Uris);
                Assert.Equal(new[] { "a1", "a2" }, ((DataLoader.MessageContentAudio)m[7].Content).Uris);
                Assert.Equal(new[] { "v1", "v2" }, ((DataLoader.MessageContentVideo)m[8].Content).Uris);
            }
        }

        [Fact]
        public void SentTimeIsTimestampMsSinceTheEpoch()
        {
            using (DataFolder folder = new DataFolder())
            {
                // 1500000000000 ms after the Unix epoch is 2017-07-14 02:40:00 UTC. The test
                // expects that clock time formatted by DateTime.ToString, with no shift to local
                // time.
                Assert.Equal(new DateTime(2017, 7, 14, 2, 40, 0).ToString(), LoadMessages(folder, "'content':'x'").Single().SentTime);
            }
        }

        [Fact]
        public void ChatSplitAcrossFilesIsMerged()
        {
            using (DataFolder folder = new DataFolder())
            {
                // message_1 holds the newest pair, message_10 the oldest, each newest first.
                for (int n = 1; n <= 10; n++)
                {
                    // Trace: n=1 writes timestamps 20 and 19, and n=10 writes 2 and 1. The
                    // expected 1 to 20 only comes out if message_10 is read as the tenth file,
                    // after message_2, and not in plain string order right after message_1.
                    folder.WriteChat("inbox", "alice_1", "Alice", "{'sender_name':'A','timestamp_ms':" + (22 - 2 * n) + ",'content':'x'},{'sender_name':'A','timestamp_ms':" + (21 - 2 * n) + ",'content':'x'}", "message_" + n + ".json");
                }
                // A file not named message_N.json in the chat folder must be skipped, and its text
                // is not JSON.
                folder.Write(Path.Combine("messages", "inbox", "alice_1", "notes.json"), "not a message file");
                Directory.CreateDirectory(Path.Combine(folder.Root, "messages", "archived_threads"));
                DataLoader.DataDirectory = folder.Root;

                DataLoader.Chat chat = DataLoader.LoadChats().Single();

                Assert.Equal("alice_1", chat.Id);
                Assert.Equal("Alice", chat.Title);
                Assert.Equal(new[] { "Alice", "Me" }, chat.Participants);
                Assert.Equal(Enumerable.Range(1, 20).Select(t => (long)t).ToArray(), chat.Messages.Select(x => x.Timestamp).ToArray());
            }
        }

        [Fact]
        public void FolderWithOnlyFriendsPassesValidationButLoadChatsThrows()
        {
            using (DataFolder folder = new DataFolder())
            {
                Directory.CreateDirectory(Path.Combine(folder.Root, "friends"));
                DataLoader.DataDirectory = folder.Root;
                DataLoader.ValidateDirectory();

                Assert.True(DataLoader.IsValid);
                // friends alone passes validation, but the missing messages folder makes LoadChats
                // throw instead of returning an empty list.
                Assert.Throws<DirectoryNotFoundException>(() => DataLoader.LoadChats());
            }
        }
    }
}
