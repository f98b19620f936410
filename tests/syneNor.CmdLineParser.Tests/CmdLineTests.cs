using System;
using System.IO;
using System.Text;
using syneNor.CmdLineParser;
using Xunit;

namespace syneNor.CmdLineParser.Tests
{
    public class CmdLineTests
    {
        private const string Definition =
            "<CmdLineDefinition xmlns='urn:draderex-erp.com:cmdlinesyntax-4-0-11'>" +
            "<Description>Checks files.</Description>" +
            "<Command LongName='check' ShortName='c'><Description>Checks a file.</Description>" +
            "<CommandOption LongName='file' Mandatory='true'><Description>The file.</Description><Value Type='String' DisplayName='name'/></CommandOption>" +
            "<CommandOption LongName='mand'><Description>A number.</Description><Value Type='Integer' DefaultValue='7'/></CommandOption>" +
            "<CommandOption LongName='quiet'><Description>Less.</Description><ImproperOptions>verbose</ImproperOptions></CommandOption>" +
            "<CommandOption LongName='verbose' ShortName='v'><Description>More.</Description></CommandOption>" +
            "</Command>" +
            "<Command LongName='list'><Description>Lists files.</Description></Command>" +
            "</CmdLineDefinition>";

        [Fact]
        public void Parse_CommandWithOptionValues()
        {
            CmdLineArgs args = CmdLine.Create(Definition).Parse(new[] { "check", "-file:x.dat", "/mand=3" });

            Assert.Equal("check", args.Command);
            Assert.Equal("x.dat", args.GetValue<string>("file"));
            Assert.Equal(3L, args.GetValue<long>("mand"));
            Assert.Equal("check", CmdLine.Create(Definition).Parse("prog c -file:\"a b.dat\"").Command);
        }

        [Fact]
        public void Parse_OptionWithoutValueTakesTheDefault()
        {
            CmdLineArgs args = CmdLine.Create(Definition).Parse(new[] { "check", "-file:x.dat" });

            Assert.Equal(7L, args.GetValueOrDefault<long>("mand", 7L));
            Assert.Throws<ArgumentException>(() => args.GetValue<long>("mand"));
        }

        [Fact]
        public void Parse_Errors_GiveTheResourceTexts()
        {
            CmdLine cmdLine = CmdLine.Create(Definition);

            var unknown = Assert.Throws<CmdLineParserException>(() => cmdLine.Parse(new[] { "nothing" }));
            Assert.Equal("Unknown command 'nothing'.", unknown.Message);

            var badOption = Assert.Throws<CmdLineParserException>(() => cmdLine.Parse("prog check -file:x -bogus", ParserMode.Strict));
            Assert.Equal("Unknown option '-bogus'.", badOption.Message);
            Assert.Equal("check", badOption.Command);

            var badType = Assert.Throws<CmdLineParserException>(() => cmdLine.Parse("prog check -file:x -mand:abc", ParserMode.Strict));
            Assert.Contains("mand", badType.Message);

            var missing = Assert.Throws<CmdLineParserException>(() => cmdLine.Parse("prog check -mand:1", ParserMode.Strict));
            Assert.Equal("The option could not be validated: The mandatory option 'file' is missing.", missing.Message);

            var improper = Assert.Throws<CmdLineParserException>(() => cmdLine.Parse("prog check -file:x -quiet -verbose", ParserMode.Strict));
            Assert.Equal("The option could not be validated: The option 'quiet' cannot be used together with the option 'verbose'.", improper.Message);
        }

        [Fact]
        public void Parse_OptionRepeatedUnderItsShortName_IsAParserError_OrSkippedInLaxMode()
        {
            CmdLine cmdLine = CmdLine.Create(Definition);

            var repeated = Assert.Throws<CmdLineParserException>(() => cmdLine.Parse("prog check -file:x -verbose -v", ParserMode.Strict));
            Assert.Equal("The option 'v' occurs more than once.", repeated.Message);
            Assert.Equal("x", cmdLine.Parse("prog check -file:x -v -v").GetValue<string>("file"));
        }

        [Fact]
        public void Create_RejectsADefinitionThatBreaksTheSchema()
        {
            Assert.ThrowsAny<InvalidOperationException>(() => CmdLine.Create(Definition.Replace("Type='Integer'", "Type='Number'")));
        }

        [Fact]
        public void RenderHelp_SummaryAndDetails()
        {
            CmdLine cmdLine = CmdLine.Create(Definition);

            string summary = cmdLine.RenderHelp();
            Assert.Contains("Checks files.", summary);
            Assert.Contains("Commands:", summary);
            Assert.Contains("check", summary);
            Assert.Contains("list", summary);

            string details = cmdLine.RenderHelp("check");
            Assert.Contains("Checks a file.", details);
            Assert.Contains("Options:", details);

            Assert.StartsWith("The command 'nope' is unknown.", cmdLine.RenderHelp("nope"));
        }

        private sealed class App : ICmdLineExec
        {
            public CmdLineArgs Seen;

            public int Exec(CmdLineArgs cmdArgs)
            {
                Seen = cmdArgs;
                return cmdArgs.Command == "list" ? 5 : 0;
            }

            public Stream CmdLineConfig
            {
                get { return new MemoryStream(Encoding.UTF8.GetBytes(Definition)); }
            }
        }

        [Fact]
        public void CmdLineApp_Start_ReturnsTheExitCodes()
        {
            var app = new App();
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assert.Equal(5, CmdLineApp.Start(app, "prog list"));
                Assert.Equal("list", app.Seen.Command);
                Assert.Equal(87, CmdLineApp.Start(app, "prog check -bogus"));
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("Unknown option '-bogus'.", output.ToString());
            Assert.Throws<InvalidOperationException>(() => CmdLineApp.RenderHelp());
        }
    }
}
