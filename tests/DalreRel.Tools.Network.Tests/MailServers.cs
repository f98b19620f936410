/*
 * Class fixture that launches the SMTP and EWS server executables from a bin folder above the test
 * directory, each under Mono with its own storage subfolder of one temp folder. It keeps the
 * address each prints as its first output line. Tests then call Received to diff a subfolder's
 * .eml files around a send, and File to create attachments in the same temp folder. Dispose kills
 * the processes and deletes the whole folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DalreRel.Tools.Network.Tests
{
  /// <summary>
  /// Starts the mail stand-ins from bin/ on 127.0.0.1 (free ports), each storing into its own folder,
  /// points the mapi32 stand-in at a folder, and stops the servers after the tests.
  /// </summary>
  public sealed class MailServers : IDisposable
  {
    public const string User = "u@example.org";
    public const string Password = "pw";

    private readonly List<Process> processes = new List<Process>();

    /// <summary>
    /// A new GUID per fixture keeps each run's mail folders apart from other runs.
    /// </summary>
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "DalreRel.Tools.Network.Tests-" + Guid.NewGuid().ToString("N"));
    public string Smtp { get; }
    public string SmtpWithAuth { get; }
    public string Ews { get; }

    public MailServers()
    {
      Smtp = Start("SmtpServer.exe", "smtp");
      SmtpWithAuth = Start("SmtpServer.exe", "smtpauth", User + ":" + Password);
      Ews = Start("ExchangeServer.exe", "ews", User + ":" + Password);
      // Set in this process, so MAPI code running in the tests writes into the mapi subfolder that
      // Received("mapi", ...) reads.
      Environment.SetEnvironmentVariable("MAPI_OUTBOX", Path.Combine(Folder, "mapi"));
    }

    /// <summary>
    /// Texts of the .eml files that came into a folder while the action ran.
    /// </summary>
    public string[] Received(string name, Action send)
    {
      var dir = Directory.CreateDirectory(Path.Combine(Folder, name)).FullName;
      var before = Directory.GetFiles(dir, "*.eml");
      send();
      // Files present before the send are excluded, so only messages stored during send() are
      // returned.
      return Directory.GetFiles(dir, "*.eml").Except(before).Select(System.IO.File.ReadAllText).ToArray();
    }

    public string File(string name, string text)
    {
      var path = Path.Combine(Directory.CreateDirectory(Folder).FullName, name);
      System.IO.File.WriteAllText(path, text);
      return path;
    }

    private string Start(string exe, string name, string users = "")
    {
      string bin = null;
      // Walks up from the test base directory until an ancestor holds bin/<exe>. If none does, bin
      // stays null and Path.Combine below throws.
      for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null && bin == null; dir = dir.Parent)
      {
        if (System.IO.File.Exists(Path.Combine(dir.FullName, "bin", exe)))
        {
          bin = Path.Combine(dir.FullName, "bin");
        }
      }
      // The server gets its path, then 0, then its storage folder, then the optional user:password
      // pair; SmtpServer.exe runs twice with different folders.
      var process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" 0 \"{1}\" {2}", Path.Combine(bin, exe), Path.Combine(Folder, name), users))
      {
        UseShellExecute = false,
        RedirectStandardOutput = true
      });
      processes.Add(process);
      var address = process.StandardOutput.ReadLine();
      // After the first line is read, the rest of stdout is drained in the background so the
      // server cannot block on a full output pipe.
      Task.Run(() => process.StandardOutput.ReadToEnd());
      return address;
    }

    public void Dispose()
    {
      foreach (var process in processes)
      {
        process.Kill();
        process.WaitForExit();
      }
      Directory.Delete(Folder, true);
    }
  }
}
