/*
 * Drives ProFxThumbnailProvider in the way the shell loads it. A static constructor wires mocked
 * session config, temp paths and a temp file manager into PlugIn once, registers the provider
 * through a PlugInManager, and opens one ConnectorVO connector on the same file store. Tests store
 * documents through that connector and then ask the provider for previews. Provide waits on
 * whichever of the two callbacks fires, so each test sees either a file path or an image with its
 * error flag and text. The instance constructor reloads the settings before every test, which
 * undoes a test that switches the provider off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using draderex.DMS.ProFx;
using draderex.DMS.ProFxDmsPreview;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using Moq;
using Procad.Profile.ClientServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace draderex.DMS.ProFxDmsPreview.Tests
{
    /// <summary>The provider as the shell loads it (PlugInManager, the session's DOC config params, its stored settings) against a Procad stand-in store.</summary>
    public class ProFxThumbnailProviderTests
    {
        /// <summary>
        /// Static because the static constructor sets everything up once for all tests; the folder
        /// name is unique per run.
        /// </summary>
        private static readonly string folder = Path.Combine(Path.GetTempPath(), "profx-preview-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The trailing separator is part of the path the mocked environment reports.
        /// </summary>
        private static readonly string temp = Path.Combine(folder, "temp") + Path.DirectorySeparatorChar;
        private static readonly string url = new Uri(Path.Combine(folder, "store")).AbsoluteUri;
        private static readonly Mock<ITempFileManager> tempFiles = new Mock<ITempFileManager>();
        private static readonly ProFxThumbnailProvider provider = new ProFxThumbnailProvider();
        private static readonly ConnectorVO vo = new ConnectorVO();
        /// <summary>
        /// The id of the connector opened in the static constructor; Store uses it.
        /// </summary>
        private static readonly int connectorId;

        static ProFxThumbnailProviderTests()
        {
            Directory.CreateDirectory(temp);
            var session = new Mock<IAMSSessionProxy>();
            session.Setup(s => s.Project).Returns("TEST");
            // Only the "DOC" set is answered: three names give the store URL, the DMS system and
            // the neutral type name, and any other name returns the default the caller passed in.
            session.Setup(s => s.GetConfigParam("DOC", It.IsAny<string>(), It.IsAny<string>())).Returns((string set, string name, string defaultValue) =>
                name == "PROFILE_SERVICE_ADDRESS" ? url : name == "DMS_SYSTEM" ? "ProFx" : name == "PROFILE_DOCUMENT_TYPE_NEUTRAL_NAME" ? "DocumentType" : defaultValue);
            session.Setup(s => s.GetConfigParamCrypted("DOC", "DMS_PASSWORD", "")).Returns("p");
            var environment = new Mock<IEnvironmentInfo>();
            environment.Setup(e => e.TemporaryFilesPath).Returns(temp);
            PlugIn.DRADEREXSessionProxy = session.Object;
            PlugIn.EnvironmentInfo = environment.Object;
            PlugIn.TempFileManager = tempFiles.Object;
            new PlugInManager(new Version(9, 0, 0, 0), false, false, false, provider, session.As<IPlugIn>().Object);
            // The connector uses the same store URL the provider reads from config, so documents
            // stored here are visible to the provider.
            connectorId = int.Parse(vo.Create(url, "u", "p", "DocumentType", "")[3]);
        }

        /// <summary>
        /// Runs before each test and sets Active back to True, which the settings test switches
        /// off.
        /// </summary>
        public ProFxThumbnailProviderTests()
        {
            ((ISettingsSupported)provider).Load(new Dictionary<string, string> { { "Active", "True" }, { "RetrieveDocumentIfNoThumbnail", "True" } });
        }

        /// <summary>Stores a document through the connector, as the DRADEREX host does; returns its ForeignId.</summary>
        private static string Store(string name, byte[] content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, content);
            // The title is built with its length, e.g. "plan.png" gives
            // "o:1:s:5:Title:s:8:plan.png::".
            string[] result = vo.StoreDocument(connectorId, path, "o:1:s:5:Title:s:" + name.Length + ":" + name + "::", "Drawing");
            Assert.True(result[0] == "1", result[2]);
            return result[3];
        }

        private static object[] Provide(string foreignId, PreviewLinkState state)
        {
            return Provide(provider, foreignId, state);
        }

        /// <summary>Asks for the preview of one link as the Preview window does and waits for a callback: the file, or the image callback's image, error flag and text.</summary>
        private static object[] Provide(ProFxThumbnailProvider provider, string foreignId, PreviewLinkState state)
        {
            // Filled by whichever callback fires: one element (the file) or three (image, error
            // flag, text).
            object[] result = null;
            var done = new ManualResetEvent(false);
            var link = new PreviewLink(PreviewLinkType.ForeignStorage, "Plan", "", foreignId, null, null) { LinkState = state };
            provider.ProvideThumbnail(new PreviewData(PreviewDataType.DocumentPreview, "e", 0, new[] { link }, null), 0, new Size(200, 200),
                (data, file, index) => { result = new object[] { file }; done.Set(); },
                (data, index, image, mode, caption, link2, error, message) => { result = new object[] { image, error, message }; done.Set(); });
            // The callbacks may fire from another thread, so the test blocks for up to 30 seconds
            // until one signals.
            Assert.True(done.WaitOne(30000));
            return result;
        }

        [Fact]
        public void ClaimAndSettingsPage_NeedThePRO_FILEProduct_TheSwitchAndTheDmsSystem()
        {
            ISettingsSupported settings = provider;
            // With no MSI_DATABASE variable the provider claims nothing and offers no settings
            // page.
            Environment.SetEnvironmentVariable("MSI_DATABASE", null);
            Assert.False(provider.DmsIsSupported("ProFx"));
            Assert.False(settings.UIControlSupported);

            // With the variable pointing at the ini file beside the test binaries, the claim
            // holds, and the DMS name is matched without regard to case ("profx").
            Environment.SetEnvironmentVariable("MSI_DATABASE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "msi-profile.ini"));
            try
            {
                Assert.True(provider.DmsIsSupported("profx"));
                Assert.False(provider.DmsIsSupported("DocuWare"));
                Assert.True(settings.UIControlSupported);
                Assert.Equal("ProFx Preview", settings.UIControlCaption);

                ((ProFxThumbnailProviderSettingsControl)settings.UIControl).Active = false;
                // Switching Active off in the control has an effect only once ApplyUIChanges runs;
                // after that the claim fails and Save reports "False".
                settings.ApplyUIChanges();
                Assert.False(provider.DmsIsSupported("ProFx"));
                Assert.Equal("False", settings.Save()["Active"]);
                Assert.Equal("True", settings.Save()["RetrieveDocumentIfNoThumbnail"]);
            }
            finally
            {
                // Cleared in finally so later tests again run without the variable.
                Environment.SetEnvironmentVariable("MSI_DATABASE", null);
            }
        }

        [Fact]
        public void IconsPerLinkState()
        {
            Func<PreviewLinkState, Icon> icon = state =>
            {
                int time;
                return ((IPreviewIconProvider)provider).ProvideIcon(new PreviewLink(PreviewLinkType.ForeignStorage, "Plan", "", Guid.NewGuid().ToString("B"), null, null) { LinkState = state }, 500, out time).Icon;
            };
            // The set removes duplicates, so a count of 3 means each link state gets its own icon.
            Assert.Equal(3, new HashSet<Icon> { icon(PreviewLinkState.Frozen), icon(PreviewLinkState.Current), icon(PreviewLinkState.Approved) }.Count);
            Assert.DoesNotContain(null, new[] { icon(PreviewLinkState.Frozen), icon(PreviewLinkState.Current), icon(PreviewLinkState.Approved) });
        }

        [Fact]
        public void ImageGivesItsThumbnail_OtherDocumentsTheirPreviewFileOrTheDocument()
        {
            var png = new MemoryStream();
            // A 256x256 image stored as PNG comes back through the image callback at 128x128, with
            // no error.
            new Bitmap(256, 256).Save(png, ImageFormat.Png);
            object[] thumbnail = Provide(Store("plan.png", png.ToArray()), PreviewLinkState.Frozen);
            Assert.Equal(new Size(128, 128), ((Image)thumbnail[0]).Size);
            Assert.Equal(false, thumbnail[1]);

            string offer = Store("offer.txt", new byte[] { 65 });
            // A text file has no thumbnail, so with RetrieveDocumentIfNoThumbnail on, the document
            // itself is fetched; the single byte 65 is "A".
            string file = (string)Provide(offer, PreviewLinkState.Frozen)[0];
            // the code's own backslash path, which MONO_IOMAP lets stand
            Assert.Equal(Path.Combine(temp, "draderexTemp", "DMS", new Guid(offer).ToString("B"), "offer.txt"), file.Replace('\\', '/'));
            Assert.Equal("A", File.ReadAllText(file));

            string drawing = Store("drawing.dwg", new byte[] { 1, 2 });
            File.WriteAllText(Path.Combine(folder, "drawing.pdf"), "%PDF");
            // Once a preview file is saved for the drawing, the provider hands back that PDF
            // instead of the drawing itself.
            new DmsBatchClient().SaveDocumentPreviewFile(drawing, Path.Combine(folder, "drawing.pdf"));
            Assert.Equal("%PDF", File.ReadAllText((string)Provide(drawing, PreviewLinkState.Frozen)[0]));
        }

        [Fact]
        public void CurrentLink_GivesTheNewestVersion_TheCacheKeepsFilesUntilClearCache()
        {
            string v1 = Store("spec.txt", new byte[] { 49 });
            File.WriteAllText(Path.Combine(folder, "spec2.txt"), "2");
            Assert.Equal("1", vo.CreateVersion(connectorId, v1, Path.Combine(folder, "spec2.txt"))[0]);

            // A current link resolves to the newest version ("2"), while a frozen link on v1 still
            // gives "1".
            string current = (string)Provide(v1, PreviewLinkState.Current)[0];
            Assert.Equal("2", File.ReadAllText(current));
            Assert.Equal("1", File.ReadAllText((string)Provide(v1, PreviewLinkState.Frozen)[0]));
            // Asking again returns the same path, so the file is taken from the cache and not
            // fetched again.
            Assert.Equal(current, Provide(v1, PreviewLinkState.Current)[0]);

            provider.ClearCache();
            // ClearCache hands each cached file to the temp file manager for deletion.
            tempFiles.Verify(t => t.Delete(current));
        }

        [Fact]
        public void UnknownDocument_GivesTheErrorText_NoServiceAddress_ALogonFailure()
        {
            object[] unknown = Provide(Guid.NewGuid().ToString("B"), PreviewLinkState.Frozen);
            Assert.Equal(true, unknown[1]);
            // The error text from the connector is appended after the fixed prefix.
            Assert.StartsWith("An error occured retrieving thumbnail from DMS: <br /><br />document not available", (string)unknown[2]);

            // This instance was never handed to a PlugInManager, and only Active is set; it
            // reports a logon failure instead of a lookup error.
            var unconfigured = new ProFxThumbnailProvider();
            ((ISettingsSupported)unconfigured).Load(new Dictionary<string, string> { { "Active", "True" } });
            object[] logon = Provide(unconfigured, Guid.NewGuid().ToString("B"), PreviewLinkState.Frozen);
            Assert.Equal(true, logon[1]);
            Assert.Equal("Logon to DMS failed", logon[2]);
        }
    }
}
