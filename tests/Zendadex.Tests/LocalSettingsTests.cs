/*
 * Checks that LocalSettings reads an INI-style file, matching section and key names without regard
 * to case and trimming spaces around values. It also checks that the caller's default comes back
 * for a missing key, a missing section, a non-numeric integer or a missing file.
 */
using System.IO;
using Xunit;

namespace Zendadex.Tests
{
    [Collection("Service")]
    public class LocalSettingsTests
    {
        [Fact]
        public void ReadsSectionAndKeyElseTheDefault()
        {
            string saved = LocalSettings.FileName;
            try
            {
                LocalSettings.FileName = Path.GetTempFileName();
                // The content includes a spaced "Host = scale1", a non-numeric port, a comment
                // line, a lower-case section name and an empty value.
                File.WriteAllText(LocalSettings.FileName, "[Scale]\nHost = scale1\nPort=abc\n; a comment\n[database]\nPort=1433\nName=\n");
                Assert.Equal("scale1", LocalSettings.ReadString("Scale", "Host", "x"));
                Assert.Equal(1433, LocalSettings.ReadInt("Database", "PORT", 0));
                // An empty value counts as present, so "" comes back rather than the default.
                Assert.Equal("", LocalSettings.ReadString("Database", "Name", "x"));
                Assert.Equal("x", LocalSettings.ReadString("Database", "Host", "x"));
                Assert.Equal("x", LocalSettings.ReadString("Gate", "Host", "x"));
                // "abc" does not parse as an integer, so the default 2101 is returned.
                Assert.Equal(2101, LocalSettings.ReadInt("Scale", "Port", 2101));
                File.Delete(LocalSettings.FileName);
                Assert.Equal("x", LocalSettings.ReadString("Scale", "Host", "x"));
            }
            finally
            {
                // Restores the fixture's settings file, which the shared server reads.
                LocalSettings.FileName = saved;
            }
        }
    }
}
