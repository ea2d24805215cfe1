using System;
using System.IO;
using Xunit;

// DataLoader keeps its folder in static state, so tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Facebook_Data_Viewer.Tests
{
    /// <summary>
    /// A data folder in a temporary folder, deleted when the test ends.
    /// </summary>
    public sealed class DataFolder : IDisposable
    {
        public string Root { get; } = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DataFolder()
        {
            Directory.CreateDirectory(Root);
        }

        /// <summary>Writes a file (JSON with single quotes) at a path relative to Root.</summary>
        public void Write(string relativePath, string json)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }

        /// <summary>Writes a chat's message file (message_1.json unless named) under messages/{box}/{id}/.</summary>
        public void WriteChat(string box, string id, string title, string messages, string file = "message_1.json")
        {
            Write(Path.Combine("messages", box, id, file),
                "{'title':'" + title + "','thread_path':'" + box + "/" + id + "','participants':[{'name':'" + title + "'},{'name':'Me'}],'messages':[" + messages + "]}");
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
