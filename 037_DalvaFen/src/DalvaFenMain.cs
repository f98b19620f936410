using System;
using System.Windows.Forms;
using System.IO;
using syneNor.CmdLineParser;

namespace DalvaFen
{
    public class DalvaFenMain
    {
        /// <summary>
        /// Written only by Main before the main form starts; null or false means the option was
        /// absent.
        /// </summary>
        private static string _draderexBackendPathOverride = null;
        private static int? _draderexBackendMandant = null;
        private static string _detectionToLoad = null;
        private static bool _legacyDetection = false;

        public static string DraderexBackendPathOverride { get { return _draderexBackendPathOverride; } }
        public static int? DraderexBackendMandant { get { return _draderexBackendMandant; } }
        public static string DetectionToLoad { get { return _detectionToLoad; } }
        public static bool LegacyDetection { get { return _legacyDetection; } }

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Ein kleines Hack, da die Properties.Resources Klasse im Konstruktor die aktuelle Culture nimmt.
            // Es gibt also Culture="de", weil die Resources nicht einmalig beim Setzen der Culture gesetzt werden, sondern bereits beim ersten Zugriff auf irgend ein Element der Klasse
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;

            if (args.Length > 0)
            {
                // Any failure in parsing, conversion, detection or saving is shown as an error
                // and ends the program without opening the interactive window.
                try
                {
                    // The accepted commands and options are defined in the CommandLine.xml
                    // resource embedded next to this type.
                    var cmdLine = CmdLine.Create(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(DalvaFenMain), "CommandLine.xml")).Parse(args);

                    // eventuelle Mandantennummer lesen
                    if (cmdLine.ContainsKey("mand"))
                    {
                        // Read before the command switch so it applies to every command; a
                        // non-numeric value throws before any command is handled.
                        _draderexBackendMandant = Convert.ToInt32(cmdLine["mand"]);
                    }

                    switch (cmdLine.Command)
                    {
                        case "check":
                            // Strips surrounding double quotes only.
                            _draderexBackendPathOverride = (cmdLine["file"] as string).Trim(new char[] { '\"' });
                            break;
                        case "load":
                            _detectionToLoad = (cmdLine["file"] as string).Trim(new char[] { '\"' });
                            break;
                        case "legacy":
                            _legacyDetection = true;
                            break;
                        case "batch":
                            _draderexBackendPathOverride = (cmdLine["path"] as string).Trim(new char[] { '\"' }); ;
                            var dtInfo = new DetectionInfo();
                            dtInfo.DetectComponents();
                            string saveFileName = (cmdLine["file"] as string);
                            var saveDraderexFileType = cmdLine.ContainsKey("compress") ? MainForm.amsverFileType.amsverCompressed : MainForm.amsverFileType.amsver;
                            MainForm.Save(dtInfo, saveFileName, saveDraderexFileType);
                            // Batch mode ends here and never shows a window.
                            return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Properties.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
   
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
