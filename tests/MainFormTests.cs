/*
 * Drives MainForm without showing it. The test opens a temporary data folder, selects a chat
 * through the form's only ListBox and reads the lines of its only TextBox.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Facebook_Data_Viewer.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void SelectingAChatShowsItsMessageLines()
        {
            using (DataFolder folder = new DataFolder())
            using (MainForm form = new MainForm())
            {
                folder.WriteChat("inbox", "alice_1", "Alice", "{'sender_name':'Alice','timestamp_ms':1500000000000,'content':'hi'}");
                folder.WriteChat("archived_threads", "bob_2", "Bob",
                    "{'sender_name':'Bob','timestamp_ms':1500000000000,'photos':[{'uri':'p/1.jpg'},{'uri':'p/2.jpg'}]}," +
                    "{'sender_name':'Me','timestamp_ms':1500000000000,'content':'look','share':{'link':'http://example.com/'}}");

                form.OpenDataFolder(folder.Root);
                ListBox chatList = form.Controls.OfType<ListBox>().Single();
                // Index 1 is Bob, because inbox chats come before archived ones. The expected
                // lines run in reverse of file order, with the share shown as its text and link
                // and the photos joined by commas.
                chatList.SelectedIndex = 1;

                string time = new DateTime(2017, 7, 14, 2, 40, 0).ToString();
                Assert.Equal(new[] { time + " Me: look http://example.com/", time + " Bob: p/1.jpg, p/2.jpg" },
                    form.Controls.OfType<TextBox>().Single().Lines);
            }
        }
    }
}
