/*
 * Reads a chat history export from JSON files into in-memory objects. A caller sets DataDirectory,
 * may call ValidateDirectory to learn which of the friends and messages subfolders exist, and then
 * calls LoadChats. LoadChats walks every conversation folder under messages/inbox and
 * messages/archived_threads. Each message entry is matched to one MessageType by checking its JSON
 * keys in a fixed order, then wrapped in the matching MessageContent subclass. The directory and
 * the validity flag are static, so every caller shares one setting.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Facebook_Data_Viewer
{
    /// <summary>
    /// All members are static, and the nested types form the data model that LoadChats fills.
    /// </summary>
    public sealed class DataLoader
    {
        /// <summary>
        /// Empty until set; with an empty root, Path.Combine gives paths relative to the working
        /// directory, for example just "friends".
        /// </summary>
        private static string facebookDataDirectory = "";
        /// <summary>
        /// Only ValidateDirectory writes this, so changing DataDirectory later leaves the old
        /// result in place until the next validation.
        /// </summary>
        private static bool validDataDirectory = false;

        public static bool IsValid { get { return validDataDirectory; } }
        public static string DataDirectory { get { return facebookDataDirectory; } set { facebookDataDirectory = value; } }

        /// <summary>
        /// Returns the names of the known subfolders found under DataDirectory, checked in the
        /// order friends then messages. For example, an export with only a messages folder gives
        /// ["messages"] and sets IsValid to true.
        /// </summary>
        public static List<string> ValidateDirectory()
        {
            List<string> result = new List<string>();

            foreach (string d in new string[] { "friends", "messages" })
            {
                if (Directory.Exists(Path.Combine(DataDirectory, d)))
                {
                    result.Add(d);
                    Console.WriteLine("Directory {0} exists", d);
                }
            }


            // Either folder alone is enough, and an empty result sets the flag back to false.
            validDataDirectory = result.Count > 0;
            return result;
        }

        /// <summary>
        /// Unknown is 0, so a default-initialised value reads as Unknown, and the others count up
        /// from 1 in declared order.
        /// </summary>
        public enum MessageType
        {
            Unknown = 0,
            Text,
            Sticker,
            Photo,
            Gif,
            Audio,
            Video,
            Share
        }


        /// <summary>
        /// Builds one Chat per conversation folder, with inbox chats listed before archived ones.
        /// Both inbox and archived_threads must exist, because GetDirectories is called on each
        /// without a check. The elapsed time is written to the console when loading finishes.
        /// </summary>
        public static List<Chat> LoadChats()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            List<Chat> chats = new List<Chat>();

            string inbox = Path.Combine(DataDirectory, "messages", "inbox");
            string archivedThreads = Path.Combine(DataDirectory, "messages", "archived_threads");

            string[] recipientPaths = Directory.GetDirectories(inbox).Concat(Directory.GetDirectories(archivedThreads)).ToArray();
            for (int i = 0; i < recipientPaths.Length; i++)
            {
                string recipientPath = recipientPaths[i];
                // Only files whose full path starts with "message_" inside this folder are read,
                // which skips photos, videos and other subfolder content. This means a chat split
                // across several files is merged here, in the files' numeric order (message_1,
                // message_2, ..., message_10): shorter names first, then ordinal.
                string[] messageFilePaths = Directory.GetFiles(recipientPath).Where(filePath => filePath.StartsWith(Path.Combine(recipientPath, "message_"))).OrderBy(filePath => filePath.Length).ThenBy(filePath => filePath, StringComparer.Ordinal).ToArray();
                // Each file is parsed without a target type into a dynamic JSON object, so fields
                // are read by their JSON names below.
                List<dynamic> messageFiles = new List<dynamic>();

                foreach (string messageFilePath in messageFilePaths)
                {
                    messageFiles.Add(JsonConvert.DeserializeObject(File.ReadAllText(messageFilePath)));
                }

                List<Message> messages = new List<Message>();

                foreach (dynamic messageFile in messageFiles)
                {
                    // Messages from every file are appended in file order before the whole list is
                    // reversed further down.
                    foreach (dynamic messageData in messageFile.messages)
                    {
                        Message message = new Message();
                        message.Sender = messageData.sender_name;
                        // timestamp_ms counts milliseconds since the Unix epoch. For example,
                        // 86400000 becomes midnight on 2 January 1970, and SentTime holds that
                        // date formatted by DateTime.ToString in the current culture.
                        message.Timestamp = messageData.timestamp_ms;
                        message.SentTime = new DateTime(1970, 1, 1).AddMilliseconds(message.Timestamp).ToString();
                        // Keys are tested in a fixed order and the first match wins: text,
                        // sticker, photos, gifs, audio_files, videos, share with content, then
                        // Unknown. A message with both content and photos is therefore stored as
                        // Text and its photos are not kept. A message with content and share skips
                        // Text and becomes Share only if it has none of the media keys.
                        if (messageData.ContainsKey("content") && !messageData.ContainsKey("share"))
                        {
                            MessageContentText content = new MessageContentText();
                            content.Text = messageData.content;

                            message.ContentType = MessageType.Text;
                            message.Content = content;
                        }
                        else
                        {
                            if (messageData.ContainsKey("sticker"))
                            {
                                MessageContentSticker content = new MessageContentSticker();
                                // A sticker carries a single uri rather than an array.
                                content.Uri = messageData.sticker.uri;

                                message.ContentType = MessageType.Sticker;
                                message.Content = content;
                            }
                            else
                            {
                                if (messageData.ContainsKey("photos"))
                                {
                                    MessageContentPhoto content = new MessageContentPhoto();
                                    message.ContentType = MessageType.Photo;

                                    List<string> urls = new List<string>();
                                    foreach (dynamic photo in messageData.photos)
                                    {
                                        // Only the uri of each attached item is kept, in the order
                                        // it appears in the JSON array.
                                        urls.Add((string)photo.uri);
                                    }

                                    content.Uris = urls.ToArray();
                                    message.Content = content;
                                }
                                else
                                {
                                    if (messageData.ContainsKey("gifs"))
                                    {
                                        MessageContentGif content = new MessageContentGif();
                                        message.ContentType = MessageType.Gif;

                                        List<string> urls = new List<string>();
                                        foreach (dynamic gif in messageData.gifs)
                                        {
                                            urls.Add((string)gif.uri);
                                        }

                                        content.Uris = urls.ToArray();
                                        message.Content = content;
                                    }
                                    else
                                    {
                                        if (messageData.ContainsKey("audio_files"))
                                        {
                                            MessageContentAudio content = new MessageContentAudio();
                                            message.ContentType = MessageType.Audio;

                                            List<string> urls = new List<string>();
                                            foreach (dynamic audio in messageData.audio_files)
                                            {
                                                urls.Add((string)audio.uri);
                                            }

                                            content.Uris = urls.ToArray();
                                            message.Content = content;
                                        }
                                        else
                                        {
                                            if (messageData.ContainsKey("videos"))
                                            {
                                                MessageContentVideo content = new MessageContentVideo();
                                                message.ContentType = MessageType.Video;

                                                List<string> urls = new List<string>();
                                                foreach (dynamic video in messageData.videos)
                                                {
                                                    urls.Add((string)video.uri);
                                                }

                                                content.Uris = urls.ToArray();
                                                message.Content = content;
                                            }
                                            else
                                            {
                                                // Both keys are required here, so a share without
                                                // content ends up as Unknown.
                                                if (messageData.ContainsKey("share") && messageData.ContainsKey("content"))
                                                {
                                                    MessageContentShare content = new MessageContentShare();
                                                    content.Text = messageData.content;
                                                    content.Link = messageData.share.link;

                                                    message.ContentType = MessageType.Share;
                                                    message.Content = content;
                                                }
                                                else
                                                {
                                                    MessageContentUnknown content = new MessageContentUnknown();
                                                    // The whole entry is kept as raw JSON text, so no
                                                    // field of an unrecognised shape is lost.
                                                    content.Object = messageData.ToString();

                                                    message.ContentType = MessageType.Unknown;
                                                    message.Content = content;
                                                }
                                            }
                                        }
                                    }

                                }
                            }

                        }

                        // Every entry produces a Message, because the Unknown branch catches
                        // anything the earlier checks miss.
                        messages.Add(message);
                    }
                }

                // Messages are reversed as a whole list after all files for the chat are read, so
                // the resulting order depends on both the order within each file and the numeric
                // order of the files.
                messages.Reverse();

                Chat chat = new Chat();
                // The first file supplies the id, title and participants, so each folder needs at
                // least one message_ file. The id is the last '/'-separated segment of
                // thread_path; for example, "inbox/somechat" gives "somechat".
                chat.Id = ((string)messageFiles[0].thread_path).Split('/').Last();
                chat.Title = messageFiles[0].title;
                chat.Participants = new List<string>();
                chat.Messages = messages;

                // Only each participant's name is stored; other participant fields are ignored.
                foreach (dynamic participant in messageFiles[0].participants)
                {
                    chat.Participants.Add((string)participant.name);
                }

                chats.Add(chat);
            }

            stopwatch.Stop();
            Console.WriteLine("LoadChats() took {0}ms", stopwatch.ElapsedMilliseconds);
            return chats;
        }

        /// <summary>
        /// One conversation, whose Messages list is in the reversed order produced by LoadChats.
        /// </summary>
        public class Chat
        {
            public string Id { get; set; }
            public string Title { get; set; }
            public List<string> Participants { get; set; }
            public List<Message> Messages { get; set; }
        }

        /// <summary>
        /// Timestamp keeps the raw millisecond value for sorting or arithmetic, while SentTime is
        /// its formatted text. ContentType names the subclass held in Content.
        /// </summary>
        public class Message
        {
            public string Sender { get; set; }
            public long Timestamp { get; set; }
            public string SentTime { get; set; }
            public MessageType ContentType { get; set; }
            public MessageContent Content { get; set; }
        }

        /// <summary>
        /// Empty base type. Readers use Message.ContentType or a type check to reach the fields of
        /// the concrete subclass.
        /// </summary>
        public class MessageContent
        {

        }

        public class MessageContentUnknown : MessageContent
        {
            /// <summary>
            /// Raw JSON of an entry that matched no known key combination.
            /// </summary>
            public string Object { get; set; }
        }

        public class MessageContentText : MessageContent
        {
            public string Text { get; set; }
        }

        public class MessageContentSticker : MessageContent
        {
            public string Uri { get; set; }
        }

        /// <summary>
        /// The Photo, Gif, Audio and Video classes each hold the uri of every attached item, in
        /// JSON order.
        /// </summary>
        public class MessageContentPhoto : MessageContent
        {
            public string[] Uris { get; set; }
        }

        public class MessageContentGif : MessageContent
        {
            public string[] Uris { get; set; }
        }

        public class MessageContentAudio : MessageContent
        {
            public string[] Uris { get; set; }
        }

        public class MessageContentVideo : MessageContent
        {
            public string[] Uris { get; set; }
        }

        /// <summary>
        /// Text comes from the message's content and Link from the share object's link field.
        /// </summary>
        public class MessageContentShare : MessageContent
        {
            public string Text { get; set; }
            public string Link { get; set; }
        }
    }
}
