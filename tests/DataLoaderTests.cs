using System.IO;
using System.Linq;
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
                Assert.Equal(new[] { "messages" }, DataLoader.ValidateDirectory());
                Assert.True(DataLoader.IsValid);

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
                folder.WriteChat("archived_threads", "bob_2", "Bob", "{'sender_name':'Bob','timestamp_ms':2,'content':'bye'}");
                folder.WriteChat("inbox", "alice_1", "Alice", "{'sender_name':'Me','timestamp_ms':2,'content':'b'},{'sender_name':'Alice','timestamp_ms':1,'content':'a'}");
                DataLoader.DataDirectory = folder.Root;

                var chats = DataLoader.LoadChats();

                Assert.Equal(new[] { "Alice", "Bob" }, chats.Select(c => c.Title));
                Assert.Equal(new[] { "Alice", "Me" }, chats[0].Participants);
                Assert.Equal(new[] { 2, 1 }, chats.Select(c => c.Messages.Count));
            }
        }
    }
}
