using System;
using System.IO;
using Xunit;

namespace DalreRel.Tools.ProFile.Tests
{
    /// <summary>Points the PRO.FILE client stand-in at a fresh database folder (PROFILE_PRODB) and removes it after the tests.</summary>
    public sealed class ProDbFixture : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "prodb-" + Guid.NewGuid().ToString("N"));

        public ProDbFixture()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "work"));
            Environment.SetEnvironmentVariable("PROFILE_PRODB", Path.Combine(Folder, "db"));
        }

        /// <summary>A new file in the work folder.</summary>
        public string NewFile(string name, byte[] content)
        {
            string file = Path.Combine(Folder, "work", Guid.NewGuid().ToString("N") + "-" + name);
            File.WriteAllBytes(file, content);
            return file;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("ProDb")]
    public class ProDbCollection : ICollectionFixture<ProDbFixture>
    {
    }
}
