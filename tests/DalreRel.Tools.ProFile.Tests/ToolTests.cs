using System.Linq;
using System.Windows.Forms;
using DalreRel.Tools.ProFile.Connector;
using DalreRel.Tools.ProFile.Preview;
using Xunit;

namespace DalreRel.Tools.ProFile.Tests
{
    /// <summary>The helpers the host calls without the DMS, the selection dialog and the preview settings page.</summary>
    // 020 holds the fields document in static fields: run one after another with the batch tests, which use it too.
    [Collection("ProDb")]
    public class ToolTests
    {
        [Fact]
        public void Regex_PatternStaysForLaterMatches_BadPatternIsAnErrorResult()
        {
            new ProfileRegex().LoadPattern(@"^D\d{6}$");
            Assert.Equal("True", new ProfileRegex().Match("D000017")[5]);
            Assert.Equal("False", new ProfileRegex().Match("X1")[5]);

            string[] error = new ProfileRegex().LoadPattern("(");
            Assert.Equal(5, error.Length);
            Assert.Equal("System", error[1]);
            Assert.NotNull(error[3]);
        }

        [Fact]
        public void FieldsDocument_EditsTheHeldXml()
        {
            var document = new ProfileFieldsDocument();
            document.SetXml("<Fields xmlns=\"http://www.procad.de/ProfileFieldsSchema.xsd\"><Field><ID>Title</ID><Value>A</Value><Descriptor><Mandatory>true</Mandatory><Title>Titel</Title></Descriptor></Field></Fields>");
            document.SetFieldElement("Title", "Value", "B");
            Assert.Equal("B", document.GetFieldElement("Title", "Value")[5]);
            Assert.Contains("<Value>B</Value>", document.GetXml()[5]);
            Assert.Equal(new[] { "Mandatory", "true", "Title", "Titel" }, document.GetFieldDescriptor("Title").Skip(5));
            // A missing field reads as an empty result, but its descriptor is an error result.
            Assert.Equal(5, document.GetFieldElement("Nope", "Value").Length);
            Assert.NotNull(document.GetFieldDescriptor("Nope")[3]);
        }

        [Fact]
        public void SelectionDialog_OkGivesTheSelectedKey_CancelNone()
        {
            Assert.Equal(new[] { "0", "k2" }, Show(DialogResult.OK).Skip(5));
            Assert.Equal(new[] { "1", null }, Show(DialogResult.Cancel).Skip(5));
        }

        private static string[] Show(DialogResult answer)
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f is DocumentTypeSelectionDialog).ToList())
                {
                    timer.Stop();
                    form.DialogResult = answer;
                }
            };
            timer.Start();
            return new DocumentTypeSelectionDialog().ShowSelectionDialog("C", "M", "OK", "Cancel", "k1@_@One@_@k2@_@Two", "k2", false);
        }

        [Fact]
        public void SettingsControl_DependentOptionsFollowActive()
        {
            using (var control = new ProFileThumbnailProviderSettingsControl())
            {
                Control group = control.Controls.Cast<Control>().Single();
                Assert.Equal("ProFILE Preview", group.Text);
                Control retrieve = group.Controls.Cast<Control>().Single(c => c.Text == "Retrieve document for preview from DMS, if no thumbnail is available");
                Assert.False(retrieve.Enabled);
                control.Active = true;
                Assert.True(retrieve.Enabled);
            }
        }
    }
}
