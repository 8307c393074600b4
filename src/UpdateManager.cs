/*
 * Downloads an update archive, unpacks it into the program's base directory and launches the
 * unpacked executable. The three steps share the static FilePath, which the first command-line
 * argument can set. ExtractZip and ReStart derive file names from FilePath, so Download must run
 * first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace BotUpdater
{
	public class UpdateManager
	{
		public static string FilePath { get; set; }

		public static void Download()
		{
			if (FilePath == null)
			{
				FilePath = "http://updates.example/TeslaBot/Update/TeslaBot.zip";
			}

			using (WebClient downloader = new WebClient())
			{
				// Saves to the working directory under the URL's last segment, which is the name
				// ExtractZip reopens.
				downloader.DownloadFile(FilePath, Path.GetFileName(FilePath));
			}
		}

		public static void ReStart()
		{
			Process Proc = new Process();
			// A FilePath ending in X.zip starts X.exe from the base directory.
			string Name = Path.GetFileNameWithoutExtension(FilePath);
			Name += ".exe";
			Proc.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + Name;
			Proc.Start();
			Environment.Exit(0);
			Process.GetCurrentProcess().Kill();
		}

		public static void ExtractZip()
		{
			string zipFilePath = Path.GetFullPath(Path.GetFileName(FilePath));
			ExtractZIPFile(zipFilePath, AppDomain.CurrentDomain.BaseDirectory);
			File.Delete(zipFilePath);
		}

		public static void ExtractZIPFile(string zipFilePath, string targetFolder)
		{
			// The single trailing separator makes the prefix test reject sibling folders such as
			// app2 for target app.
			string folder = Path.GetFullPath(targetFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					try
					{
						string destination = Path.GetFullPath(Path.Combine(targetFolder, entry.FullName));
						if (!destination.StartsWith(folder, StringComparison.Ordinal))
						{
							throw new IOException("Zip entry would be extracted outside " + targetFolder + ": " + entry.FullName);
						}
						if (string.IsNullOrEmpty(entry.Name))
						{
							Directory.CreateDirectory(destination);
							continue;
						}
						Directory.CreateDirectory(Path.GetDirectoryName(destination));
						entry.ExtractToFile(destination, true);
					}
					catch (PathTooLongException)
					{
					}
				}
			}
		}
	}
}
