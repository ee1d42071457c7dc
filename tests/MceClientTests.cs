/*
 * Tests the MCE Client's file exchange. SendMessage writes "mce.command=" plus the command as a
 * request file in MCEPath, waits for a matching read-only response, returns its first line and
 * deletes the response. The first test creates the folder and server.lck before sending; the
 * second has neither and expects failure within its timeout.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENMETO.Util.MCE;
using Xunit;

namespace RENMETO.Tests
{
    public class MceClientTests
    {
        [Fact]
        public async Task SendMessageReturnsTheServicesFirstResponseLine()
        {
            Client client = new Client(TestFolder.Create(), 1186);
            Directory.CreateDirectory(client.MCEPath);
            File.WriteAllText(Path.Combine(client.MCEPath, "server.lck"), "");
            string request = null;
            // Answers as the MCE service would: a response beside the request, marked read-only once
            // it is fully written.
            Task service = Task.Run(() =>
            {
                string file;
                // Takes only a request already marked read-only, so it never reads one that is
                // half written.
                while ((file = Directory.GetFiles(client.MCEPath, "*.request").FirstOrDefault(f => (File.GetAttributes(f) & FileAttributes.ReadOnly) != 0)) == null)
                {
                    Thread.Sleep(20);
                }
                request = File.ReadAllText(file);
                string response = Path.ChangeExtension(file, "response");
                // A partial response is written first and completed 300 ms later; the client must
                // wait for the read-only mark, or it would return "do".
                File.WriteAllText(response, "do");
                Thread.Sleep(300);
                File.WriteAllText(response, "done\nmore\n");
                File.SetAttributes(response, FileAttributes.ReadOnly);
            });
            string answer;
            Assert.True(client.SendMessage("scan", out answer, 10000));
            await service;
            Assert.Equal("mce.command=scan", request);
            Assert.Equal("done", answer);
            // The client deleted the response after reading it.
            Assert.Empty(Directory.GetFiles(client.MCEPath, "*.response"));
        }

        [Fact]
        public void SendMessageGivesUpWhenNoServiceRuns()
        {
            Client client = new Client(TestFolder.Create(), 1186);
            string answer;
            Assert.False(client.SendMessage("scan", out answer, 300));
            // On failure the answer is an empty string, not null.
            Assert.Equal("", answer);
        }
    }
}
