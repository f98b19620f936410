/*
 * Runs DmsClient's interactive calls by answering their dialog from a Windows Forms timer that
 * Answer starts before each call. The timer looks for the dialog, types the title and presses its
 * accept button, and DmsBatchClient then reads back the stored metadata to check the typed value.
 */
using System.Linq;
using System.Windows.Forms;
using DalreRel.Tools.ProFile.Connector;
using Xunit;

namespace DalreRel.Tools.ProFile.Tests
{
    /// <summary>The interactive calls as the DRADEREX host makes them, with the client's dialog answered.</summary>
    [Collection("ProDb")]
    public class DmsClientTests
    {
        private readonly ProDbFixture db;
        private readonly DmsClient client = new DmsClient();

        public DmsClientTests(ProDbFixture db)
        {
            this.db = db;
        }

        /// <summary>Types the title into the next PRO.FILE dialog and presses OK.</summary>
        private static void Answer(string title)
        {
            // A Windows Forms timer ticks only while a message loop runs, such as the loop of the
            // dialog the next call shows, so the answer lands inside that call.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // Polls every 300 ms until a visible form whose title starts with the dialog
                // prefix appears, then stops so that only one dialog is answered.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.StartsWith("PRO.FILE") && f.Visible);
                if (form != null)
                {
                    timer.Stop();
                    DataGridView grid = form.Controls.OfType<DataGridView>().Single();
                    // Writes the title into the second cell of the row whose first cell is
                    // "Title"; Single throws if the grid has no such row or several.
                    grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Title").Cells[1].Value = title;
                    ((Button)form.AcceptButton).PerformClick();
                }
            };
            timer.Start();
        }

        [Fact]
        public void TypedValuesAreStored_UnknownDocumentIsReported()
        {
            var batch = new DmsBatchClient();
            Answer("typed");
            // Index 5 is the first value after the header: the creation template going in, the new
            // ID coming out.
            string id = client.SaveDocumentInteractively(db.NewFile("s.txt", new byte[1]), batch.GetDocumentCreationTemplate("<DocumentType><Descriptor><Title>Letter</Title></Descriptor></DocumentType>", false)[5], false)[5];
            var fields = new ProfileFieldsDocument();
            fields.SetXml(batch.GetDocumentMetaData(id, false)[5]);
            Assert.Equal("typed", fields.GetFieldElement("Title", "Value")[5]);

            Answer("changed");
            // Five elements means a header with no values.
            Assert.Equal(5, client.AlterDocumentMetaDataInteractively(id).Length);
            fields.SetXml(batch.GetDocumentMetaData(id, false)[5]);
            Assert.Equal("changed", fields.GetFieldElement("Title", "Value")[5]);

            // An unknown document gives code 2 in slot 2.
            Assert.Equal("2", client.ShowProfileWithDocument("no-such-document")[2]);
        }
    }
}
