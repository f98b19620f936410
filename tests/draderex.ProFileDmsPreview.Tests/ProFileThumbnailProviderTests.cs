/*
 * Runs ProFileThumbnailProvider the way the host shell loads it, against the shared server
 * fixture. The first test's constructor builds the provider once into static fields. That setup
 * covers a mocked session whose DOC config params name the fixture's authentication and file
 * services, and a temp folder from mocked EnvironmentInfo. It also registers the provider with
 * PlugInManager and loads its settings. Each test stores a document if it needs one, asks for a
 * preview and blocks until one of the two callbacks fires.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using draderex.ProFileDmsClient;
using draderex.ProFileDmsClient.Tests;
using Moq;
using Xunit;

namespace draderex.ProFileDmsPreview.Tests
{
    /// <summary>The provider as the shell loads it (PlugInManager, session config params) against the PRO.FILE stand-in server.</summary>
    [Collection("ProFileServer")]
    public class ProFileThumbnailProviderTests
    {
        private static ProFileThumbnailProvider provider;
        private static string temp;
        private readonly ProFileServerFixture server;

        public ProFileThumbnailProviderTests(ProFileServerFixture server)
        {
            this.server = server;
            // xUnit makes a new instance for each test, but provider is static, so this setup runs
            // once; later tests reuse the provider and its temp folder.
            if (provider == null)
            {
                temp = Path.Combine(Path.GetTempPath(), "preview-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(temp);
                var session = new Mock<IAMSSessionProxy>();
                session.Setup(s => s.Culture).Returns(CultureInfo.GetCultureInfo("de-DE"));
                session.Setup(s => s.Project).Returns("TEST");
                // Only calls for set DOC with a null default match. The two service URL params map
                // to fixture addresses, DMS_SYSTEM maps to the system name, and any other name
                // returns the given default.
                session.Setup(s => s.GetConfigParam("DOC", It.IsAny<string>(), null)).Returns((string set, string name, string defaultValue) =>
                    name == "DMS_PROFILE_AUTH_SERVICE_URL" ? server.Url("Authentication") : name == "DMS_PROFILE_FILE_SERVICE_URL" ? server.Url("File") : name == "DMS_SYSTEM" ? "ProFile" : defaultValue);
                var environment = new Mock<IEnvironmentInfo>();
                environment.Setup(e => e.TemporaryFilesPath).Returns(temp);
                PlugIn.DRADEREXSessionProxy = session.Object;
                PlugIn.EnvironmentInfo = environment.Object;
                PlugIn.TempFileManager = new Mock<ITempFileManager>().Object;
                provider = new ProFileThumbnailProvider();
                // Settings are loaded after registration; they switch the provider on and enable
                // RetrieveDocumentIfNoThumbnail, the fallback the frozen-link test without
                // thumbnail exercises.
                new PlugInManager(new Version(9, 0, 0, 0), false, false, false, provider, session.As<IPlugIn>().Object);
                ((ISettingsSupported)provider).Load(new System.Collections.Generic.Dictionary<string, string> { { "Active", "True" }, { "RetrieveDocumentIfNoThumbnail", "True" } });
            }
        }

        /// <summary>
        /// Creates a Drawing document titled with the file name and checks the content in under
        /// that name, so the stored file keeps its extension.
        /// </summary>
        private string Store(string name, byte[] content)
        {
            using (IDmsClient client = server.NewClient())
            {
                client.LoginAsTrusted();
                Field[] fields = client.GetCreationTemplate("Drawing");
                fields.Single(f => f.ID == "Title").Value = name;
                string id = client.Create(new DocumentMetaData { MetaData = fields });
                client.CheckInDocument(true, id, name, new MemoryStream(content));
                return id;
            }
        }

        /// <summary>Asks for the preview of one link and waits for the callback: the file, or the image and error text.</summary>
        private static object[] Provide(string foreignId, PreviewLinkState state)
        {
            object[] result = null;
            var done = new ManualResetEvent(false);
            var link = new PreviewLink(PreviewLinkType.ForeignStorage, "Doc", "", foreignId, null, null) { LinkState = state };
            // The file callback stores a one-slot array; the image callback stores image, error
            // flag and message. Each fills result before Set, so result is complete once the wait
            // returns.
            provider.ProvideThumbnail(new PreviewData(PreviewDataType.DocumentPreview, "e", 0, new[] { link }, null), 0, new Size(200, 200),
                (data, file, index) => { result = new object[] { file }; done.Set(); },
                (data, index, image, mode, caption, url, error, message) => { result = new object[] { image, error, message }; done.Set(); });
            // A callback that never comes fails the test after thirty seconds instead of hanging
            // it.
            Assert.True(done.WaitOne(30000));
            return result;
        }

        [Fact]
        public void ClaimsProFile_AndGivesIconsPerLinkState()
        {
            Assert.True(provider.DmsIsSupported("profile"));
            Assert.False(provider.DmsIsSupported("DocuWare"));
            int time;
            var link = new PreviewLink(PreviewLinkType.ForeignStorage, "Doc", "", "x", null, null) { LinkState = PreviewLinkState.Current };
            Assert.NotNull(((IPreviewIconProvider)provider).ProvideIcon(link, 0, out time));
        }

        [Fact]
        public void FrozenLink_GivesTheThumbnail()
        {
            var png = new MemoryStream();
            new Bitmap(256, 256).Save(png, ImageFormat.Png);
            object[] result = Provide(Store("plan.png", png.ToArray()), PreviewLinkState.Frozen);
            // The 256×256 image comes back as 128×128 through the image callback, with the error
            // flag false.
            Assert.Equal(new Size(128, 128), ((Image)result[0]).Size);
            Assert.Equal(false, result[1]);
        }

        [Fact]
        public void FrozenLinkWithoutThumbnail_GivesTheDocumentAsTempFile()
        {
            // These four bytes give no thumbnail, so the document itself is copied into the temp
            // folder, named by its id plus the stored file's extension.
            string id = Store("offer.pdf", new byte[] { 37, 80, 68, 70 });
            object[] result = Provide(id, PreviewLinkState.Frozen);
            Assert.Equal(Path.Combine(temp, id + ".pdf"), result[0]);
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, File.ReadAllBytes((string)result[0]));
        }

        [Fact]
        public void CurrentLink_IsNotAvailable()
        {
            // A current link is refused for any id, even one never stored, through the image
            // callback with the error flag set.
            object[] result = Provide(Guid.NewGuid().ToString(), PreviewLinkState.Current);
            Assert.Equal(true, result[1]);
            Assert.Contains("is not available via PRO/FILE Service API", (string)result[2]);
        }
    }
}
