using System;
using System.IO;

namespace RENMETO.Tests
{
    static class TestFolder
    {
        /// <summary>
        /// A new empty folder under the system temp folder.
        /// </summary>
        public static string Create()
        {
            string folder = Path.Combine(Path.GetTempPath(), "renmeto-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
