using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace DalreRel.Tools.Misc.Tests
{
	/// <summary>
	/// Starts the two stand-in servers from bin/ on 127.0.0.1 (free ports) and stops them after the tests.
	/// The https certificate of the screening stand-in is trusted for this process only.
	/// </summary>
	public sealed class StandInServers : IDisposable
	{
		readonly List<Process> m_listProcesses = new List<Process>();

		public string VatUrl { get; private set; }
		public string ScreeningUrl { get; private set; }
		public string ScreeningHttpsUrl { get; private set; }

		public StandInServers()
		{
			// The tools create their forms on the calling test thread, which runs no message loop. Mono's HttpWebRequest
			// posts the continuation of a WCF call to the WinForms context such a form installs on that thread, where
			// the blocked call never sees it (a load-dependent hang until the binding's timeout): no context is installed.
			System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
			string strBin = FindBin();
			VatUrl = Start(strBin, "VatCheckServer.exe", 1)[0];
			var urls = Start(strBin, "ScreeningServer.exe", 2);
			ScreeningUrl = urls[0];
			ScreeningHttpsUrl = urls[1];
			var cert = new X509Certificate2(Path.Combine(strBin, "ScreeningServer.pfx"), "standin");
			ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => c != null && c.GetCertHashString() == cert.GetCertHashString();
		}

		static string FindBin()
		{
			for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
				if (File.Exists(Path.Combine(dir.FullName, "bin", "VatCheckServer.exe")))
					return Path.Combine(dir.FullName, "bin");
			throw new FileNotFoundException("bin/VatCheckServer.exe");
		}

		string[] Start(string strBin, string strExe, int nLines)
		{
			var process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(strBin, strExe) + "\"")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardInput = true,
			});
			m_listProcesses.Add(process);
			var urls = new string[nLines];
			for (int i = 0; i < nLines; i++)
				urls[i] = process.StandardOutput.ReadLine();
			return urls;
		}

		public void Dispose()
		{
			foreach (var process in m_listProcesses)
			{
				process.Kill();
				process.WaitForExit();
			}
		}
	}

	[CollectionDefinition("StandIns")]
	public class StandInCollection : ICollectionFixture<StandInServers>
	{
	}
}
