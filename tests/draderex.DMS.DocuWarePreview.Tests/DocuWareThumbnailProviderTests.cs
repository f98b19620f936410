/*
 * Tests DocuWareThumbnailProvider as the shell loads it, through PlugInManager with a mocked
 * session whose DOC config params point at a DocuWare store in a temp folder. The static
 * constructor sets the plug-in statics once, and every field is static, so the provider, its cache
 * and the mocked temp file manager carry over from test to test; parallelization is off for the
 * assembly. Store writes a document through ConnectorVO, CheckIn adds a version by editing
 * store.xml, and Provide asks for a preview and blocks until one of the two callbacks fires.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using draderex.DMS.DocuWare;
using draderex.DMS.DocuWarePreview;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Moq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace draderex.DMS.DocuWarePreview.Tests
{
    /// <summary>The provider as the shell loads it (PlugInManager, the session's DOC config params) against a DocuWare stand-in store.</summary>
    public class DocuWareThumbnailProviderTests
    {
        /// <summary>
        /// One folder for all tests of the class.
        /// </summary>
        private static readonly string folder = Path.Combine(Path.GetTempPath(), "docuware-preview-" + Guid.NewGuid().ToString("N"));
        private static readonly string temp = Path.Combine(folder, "temp");
        /// <summary>
        /// Retrieved files are registered here and Verify checks the calls; the mock is shared, so
        /// calls from earlier tests stay recorded.
        /// </summary>
        private static readonly Mock<ITempFileManager> tempFiles = new Mock<ITempFileManager>();
        private static readonly DocuWareThumbnailProvider provider = new DocuWareThumbnailProvider();
        private static readonly ConnectorVO vo = new ConnectorVO();
        /// <summary>
        /// The value returned for DMS_DOCUWARE_URL.
        /// </summary>
        private static readonly string url = new Uri(Path.Combine(folder, "Platform")).AbsoluteUri;

        static DocuWareThumbnailProviderTests()
        {
            Directory.CreateDirectory(temp);
            var session = new Mock<IAMSSessionProxy>();
            session.Setup(s => s.Project).Returns("TEST");
            // Only the three named params have values, and any other param gets the caller's
            // default.
            session.Setup(s => s.GetConfigParam("DOC", It.IsAny<string>(), It.IsAny<string>())).Returns((string set, string name, string defaultValue) =>
                name == "DMS_DOCUWARE_URL" ? url : name == "DMS_DOCUWARE_DOCUMENTTYPE" ? "DOCTYPE" : name == "DMS_SYSTEM" ? "DocuWare" : defaultValue);
            // The password comes through the crypted getter.
            session.Setup(s => s.GetConfigParamCrypted("DOC", "DMS_PASSWORD", "")).Returns("p");
            var environment = new Mock<IEnvironmentInfo>();
            environment.Setup(e => e.TemporaryFilesPath).Returns(temp);
            // These statics are set before the PlugInManager below loads the provider.
            PlugIn.DRADEREXSessionProxy = session.Object;
            PlugIn.EnvironmentInfo = environment.Object;
            PlugIn.TempFileManager = tempFiles.Object;
            new PlugInManager(new Version(9, 0, 0, 0), false, false, false, provider, session.As<IPlugIn>().Object);
        }

        /// <summary>Stores a document through the connector, as the DRADEREX host does; returns its ForeignId.</summary>
        private static string Store(string name, string content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            // Opens a new connector for each stored document; element 3 is its id.
            int id = int.Parse(vo.Create(url, "u", "p", "Demo", "DOCTYPE")[3]);
            // Stores with DOCTYPE Offer in CAB1, the type the preview links name.
            string[] result = vo.StoreDocument(id, path, "o:1:s:7:DOCTYPE:s:5:Offer::", "CAB1", "");
            Assert.True(result[0] == "1", result[2]);
            return result[3];
        }

        /// <summary>A DocuWare user checks in a new version: the current one keeps the id, the old one gets a new id.</summary>
        private static void CheckIn(string foreignId, string content)
        {
            string file = Path.Combine(folder, "Platform", "store.xml");
            XElement store = XElement.Load(file);
            XElement cabinet = store.Elements("cabinet").Single(c => (string)c.Attribute("id") == "CAB1");
            // The document id is the middle part of the foreign id, compared as a string.
            XElement current = cabinet.Elements("document").Single(d => (string)d.Attribute("id") == foreignId.Split('@')[1]);
            XElement next = new XElement(current);
            int newId = (int)cabinet.Attribute("next");
            cabinet.SetAttributeValue("next", newId + 1);
            // The old version takes the new id, so the foreign id now leads to the new version.
            current.SetAttributeValue("id", newId);
            next.SetAttributeValue("major", (int)current.Attribute("major") + 1);
            next.SetAttributeValue("file", "v" + newId + ".txt");
            next.SetAttributeValue("modified", DateTime.Now.AddMinutes(newId).ToString("s"));
            File.WriteAllText(Path.Combine(folder, "Platform", "files", "v" + newId + ".txt"), content);
            cabinet.Add(next);
            store.Save(file);
        }

        /// <summary>Asks for the preview of one link as the Preview window does and waits for a callback: the file, or the image callback's error flag and text.</summary>
        private static object[] Provide(string foreignId, PreviewLinkState state)
        {
            // Set by whichever callback runs; WaitOne on the event returns only after that write.
            object[] result = null;
            var done = new ManualResetEvent(false);
            // A foreign storage link captioned Offer; its link state chooses the frozen or the
            // current version.
            var link = new PreviewLink(PreviewLinkType.ForeignStorage, "Offer", "", foreignId, null, null) { LinkState = state };
            provider.ProvideThumbnail(new PreviewData(PreviewDataType.DocumentPreview, "e", 0, new[] { link }, null), 0, new Size(200, 200),
                (data, file, index) => { result = new object[] { file }; done.Set(); },
                (data, index, image, mode, caption, url, error, message) => { result = new object[] { error, message }; done.Set(); });
            // Fails the test if neither callback fires within 30 seconds.
            Assert.True(done.WaitOne(30000));
            return result;
        }

        [Fact]
        public void ClaimsDocuWare_AndGivesIconsForFrozenAndCurrentLinks()
        {
            // The DMS name matches regardless of case.
            Assert.True(provider.DmsIsSupported("docuware"));
            Assert.False(provider.DmsIsSupported("ProFx"));
            Func<PreviewLinkState, ListViewItemDataContainer> icon = state =>
            {
                int time;
                // The time out parameter is not checked.
                return ((IPreviewIconProvider)provider).ProvideIcon(new PreviewLink(PreviewLinkType.ForeignStorage, "Offer", "", "CAB1@1@", null, null) { LinkState = state }, 500, out time);
            };
            Assert.Equal("Offer", icon(PreviewLinkState.Frozen).Caption);
            Assert.NotNull(icon(PreviewLinkState.Frozen).Icon);
            Assert.NotNull(icon(PreviewLinkState.Current).Icon);
            Assert.NotSame(icon(PreviewLinkState.Frozen).Icon, icon(PreviewLinkState.Current).Icon);
            // Approved links get no icon.
            Assert.Null(icon(PreviewLinkState.Approved).Icon);
        }

        [Fact]
        public void FrozenLink_GivesTheFileOfItsVersion_CurrentLink_TheNewest()
        {
            string foreignId = Store("offer.txt", "first");
            CheckIn(foreignId, "second");

            string frozen = (string)Provide(foreignId, PreviewLinkState.Frozen)[0];
            string current = (string)Provide(foreignId, PreviewLinkState.Current)[0];

            // Files land in the environment's temporary files path.
            Assert.Equal(temp, Path.GetDirectoryName(frozen));
            Assert.Equal("first", File.ReadAllText(frozen));
            Assert.Equal("second", File.ReadAllText(current));
            // The retrieved file is registered with the temp file manager.
            tempFiles.Verify(t => t.Register(frozen));
        }

        [Fact]
        public void SecondRequest_IsServedFromTheCache_UntilClearCache()
        {
            string foreignId = Store("order.txt", "order");
            string file = (string)Provide(foreignId, PreviewLinkState.Frozen)[0];
            // A second request returns the same path and registers nothing new.
            Assert.Equal(file, Provide(foreignId, PreviewLinkState.Frozen)[0]);
            tempFiles.Verify(t => t.Register(file), Times.Once());

            // Clearing the cache deletes registered files through the manager; the mock deletes
            // nothing, so the test deletes the file itself.
            provider.ClearCache();
            tempFiles.Verify(t => t.Delete(file));
            File.Delete(file);
            // After clearing, the file is retrieved again.
            Assert.Equal("order", File.ReadAllText((string)Provide(foreignId, PreviewLinkState.Frozen)[0]));
        }

        [Fact]
        public void UnknownDocument_GivesTheErrorText_LinkWithoutId_NoPreview()
        {
            // An unknown id comes back through the image callback with the error flag and a
            // message that starts with the fixed prefix and names the id.
            object[] unknown = Provide("CAB1@999@", PreviewLinkState.Frozen);
            Assert.Equal(true, unknown[0]);
            Assert.StartsWith("An error occured retrieving thumbnail from DMS: <br /><br />", (string)unknown[1]);
            Assert.Contains("999", (string)unknown[1]);

            // An empty foreign id gives the error flag with a null message.
            Assert.Equal(new object[] { true, null }, Provide("", PreviewLinkState.Frozen));
        }
    }
}
