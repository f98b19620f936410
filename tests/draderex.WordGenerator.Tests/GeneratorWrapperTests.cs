using System;
using System.IO;
using System.Linq;
using draderex.WordGenerator;
using Xunit;

namespace draderex.WordGenerator.Tests
{
    public class GeneratorWrapperTests : IDisposable
    {
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "wordgenwrap-" + Guid.NewGuid().ToString("N"));
        private readonly string m_sTemplate = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", "letter.dotx");
        private readonly string m_sData;

        public GeneratorWrapperTests()
        {
            Directory.CreateDirectory(m_sFolder);
            m_sData = Path.Combine(m_sFolder, "data.xml");
            File.WriteAllText(m_sData, "<document xmlns=\"urn:draderex-erp-com:xml-compendium\"><text id=\"name\">World</text></document>");
        }

        public void Dispose()
        {
            Directory.Delete(m_sFolder, true);
        }

        [Fact]
        public void Generate_ReturnsTheStatusBlockThenOneBlockPerResult()
        {
            string sDestination = Path.Combine(m_sFolder, "out.docx");
            string[] arrResult = new GeneratorWrapper().Generate(m_sTemplate, m_sData, sDestination);

            Assert.True(File.Exists(sDestination));
            Assert.Equal(new[] { "1", "Success", "0", "Generating document was successful.", "" }, arrResult.Take(5));
            Assert.Equal(0, arrResult.Length % 5);
            // the letter's other tokens have no data here
            Assert.Equal(new[] { "1", "Warning", "204", "Unknown placeholder #address#.", "" }, arrResult.Skip(5).Take(5));
        }

        [Fact]
        public void Generate_ReportsFailureAndErrorBlocks()
        {
            string[] arrResult = new GeneratorWrapper().Generate(Path.Combine(m_sFolder, "none.dotx"), m_sData, Path.Combine(m_sFolder, "out.docx"));
            Assert.Equal(10, arrResult.Length);
            Assert.Equal(new[] { "1", "Failed", "-1" }, arrResult.Take(3));
            Assert.Equal(new[] { "1", "Error", "103" }, arrResult.Skip(5).Take(3));

            arrResult = new GeneratorWrapper().Generate(m_sTemplate, "", Path.Combine(m_sFolder, "out.docx"));
            Assert.Equal(5, arrResult.Length);
            Assert.Equal(new[] { "1", "Error", "-2" }, arrResult.Take(3));
            Assert.Contains("dataFile", arrResult[3]);
            Assert.NotEmpty(arrResult[4]);
        }
    }
}
