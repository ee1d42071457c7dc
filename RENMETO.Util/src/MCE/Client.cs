/*
 * Talks to a server process through files in a per-port directory. A server.lck file there signals
 * that the server is up. Each request is written to a new GUID-named .request file, prefixed with
 * mce.command=, and marked read-only once complete. The client then polls every 100 ms for the
 * matching .response file, waiting until it is also read-only, returns its first line, and deletes
 * it. A timeout of -1 waits indefinitely; any other value bounds the whole exchange, including the
 * wait for the server.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

#endregion

namespace RENMETO.Util.MCE
{
    public class Client
    {
        #region Variables

        private readonly string _path;
        private readonly int    _port;

        private readonly string _commandPrefix = "mce.command=";

        #endregion

        #region Constructor

        public Client(string path, int port)
        {
            _path = path;
            _port = port;
        }

        #endregion

        #region Public Properties

        public string MCEPath
        {
            // For example, a path of C:\mce and port 5000 give C:\mce\5000.
            get { return Path.Combine(_path, _port.ToString()); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only checks that the lock file exists; no connection or handle is opened.
        /// </summary>
        public bool Connect()
        {
            string checkFile = Path.Combine(MCEPath, "server.lck");
            if (File.Exists(checkFile))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// -1 makes the full overload wait with no time limit.
        /// </summary>
        public bool SendMessage(string message)
        {
            string response;
            return SendMessage(message, out response, -1);
        }

        public bool SendMessage(string message, out string response)
        {
            return SendMessage(message, out response, -1);
        }

        public bool SendMessage(string message, out string response, TimeSpan timeout)
        {
            // The cast truncates fractional milliseconds, so 1.5 ms becomes 1.
            return SendMessage(message, out response, (long)timeout.TotalMilliseconds);
        }

        public bool SendMessage(string message, out string response, long timeout)
        {
            try
            {
                Stopwatch sw = Stopwatch.StartNew();
                // The single stopwatch is shared by both polling loops, so the timeout limits the
                // server wait and the response wait together.
                while (timeout == -1 || sw.ElapsedMilliseconds < timeout)
                {
                    if (Connect())
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }

                // Reached when the server wait used up the timeout. For example, with a 500 ms
                // timeout and no lock file, it returns false without writing any request.
                if (timeout != -1 && sw.ElapsedMilliseconds >= timeout)
                {
                    response = string.Empty;
                    return false;
                }

                // A fresh GUID gives each call its own file name, such as "<guid>.request", so
                // requests from several clients do not collide.
                string serviceRequestPath = Path.Combine(MCEPath, Guid.NewGuid().ToString());
                serviceRequestPath = Path.ChangeExtension(serviceRequestPath, "request");

                using (StreamWriter vCMDStream = new StreamWriter(serviceRequestPath))
                {
                    vCMDStream.Write(_commandPrefix + message);
                }

                // The read-only mark is set only after the writer is closed, which signals that
                // the request is fully written.
                File.SetAttributes(serviceRequestPath, FileAttributes.ReadOnly | FileAttributes.Archive);

                // The response shares the request's GUID and differs only in extension.
                string serviceResponsePath = Path.ChangeExtension(serviceRequestPath, "response");

                while (timeout == -1 || sw.ElapsedMilliseconds < timeout)
                {
                    // The service marks the response read-only once it is fully written, as this
                    // client does with the request.
                    if (File.Exists(serviceResponsePath) && (File.GetAttributes(serviceResponsePath) & FileAttributes.ReadOnly) != 0)
                    {
                        using (StreamReader reader = new StreamReader(serviceResponsePath))
                        {
                            // Only the first line is returned; an empty response file gives null.
                            response = reader.ReadLine();
                        }

                        // The read-only mark is cleared so that the response file can be deleted.
                        File.SetAttributes(serviceResponsePath, FileAttributes.Normal);
                        File.Delete(serviceResponsePath);

                        return true;
                    }
                    Thread.Sleep(100);
                }
                response = string.Empty;
                return false;
            }
            catch (Exception)
            {
                // Exceptions from file access propagate unchanged to the caller.
                throw;
            }
        }

        #endregion
    }
}
