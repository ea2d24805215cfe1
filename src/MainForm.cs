/*
 * Lets the user pick a data folder, checks it through the static DataLoader, binds the loaded
 * chats to the list and prints the selected chat's messages one per line. OpenDataFolder is called
 * from the button's folder dialog and from outside, and selection only reads the chats it binds.
 * ContentText turns each message's typed content into the text after the sender's name.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Facebook_Data_Viewer
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the folder and, when it holds friends/ or messages/, lists its chats.
        /// </summary>
        public void OpenDataFolder(string path)
        {
            // DataLoader keeps the folder in static state, so this changes what every later
            // DataLoader call reads. ValidateDirectory must run before IsValid is read.
            DataLoader.DataDirectory = path;
            DataLoader.ValidateDirectory();
            if (!DataLoader.IsValid)
            {
                MessageBox.Show(this, "The folder holds neither friends nor messages.", "Not a data folder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Rebinding replaces the chats from any folder opened earlier. The list shows each
            // chat's Title through the designer's DisplayMember.
            chatList.DataSource = DataLoader.LoadChats();
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenDataFolder(dialog.SelectedPath);
                }
            }
        }

        private void chatList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as-cast gives null when nothing is selected, and the text box then keeps its old
            // lines.
            DataLoader.Chat chat = chatList.SelectedItem as DataLoader.Chat;
            if (chat != null)
            {
                // Each line is time, sender, colon, then content. For example, a photo message
                // becomes "<time> Bob: p/1.jpg, p/2.jpg".
                messagesBox.Lines = chat.Messages.Select(m => m.SentTime + " " + m.Sender + ": " + ContentText(m)).ToArray();
            }
        }

        private static string ContentText(DataLoader.Message message)
        {
            switch (message.ContentType)
            {
                case DataLoader.MessageType.Text:
                    return ((DataLoader.MessageContentText)message.Content).Text;
                case DataLoader.MessageType.Sticker:
                    return ((DataLoader.MessageContentSticker)message.Content).Uri;
                case DataLoader.MessageType.Photo:
                    return string.Join(", ", ((DataLoader.MessageContentPhoto)message.Content).Uris);
                case DataLoader.MessageType.Gif:
                    return string.Join(", ", ((DataLoader.MessageContentGif)message.Content).Uris);
                case DataLoader.MessageType.Audio:
                    return string.Join(", ", ((DataLoader.MessageContentAudio)message.Content).Uris);
                case DataLoader.MessageType.Video:
                    return string.Join(", ", ((DataLoader.MessageContentVideo)message.Content).Uris);
                case DataLoader.MessageType.Share:
                    DataLoader.MessageContentShare share = (DataLoader.MessageContentShare)message.Content;
                    return share.Text + " " + share.Link;
                // Any ContentType not listed above lands here and is cast to the unknown content,
                // whose raw Object text is shown.
                default:
                    return ((DataLoader.MessageContentUnknown)message.Content).Object;
            }
        }
    }
}
