/*
 * Checks that UpdateManager downloads a zip package and extracts it over the program's base
 * folder, overwriting old files and creating empty folders. The first test runs the update inside
 * a fresh application domain, passing the package location in as domain data. The second test
 * checks that an entry whose name climbs above the target folder makes extraction throw and write
 * nothing outside.
 */
using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace BotUpdater.Tests
{
	public class UpdateManagerTests
	{
		[Fact]
		public void DownloadAndExtractZipUpdateTheProgramFolder()
		{
			// the program's own domain has a base folder that ends in a separator
			string home = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			// A new GUID folder per run keeps runs apart, and the finally block removes it.
			string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string zip = Path.Combine(source, "Package.zip");
			// started from a working folder other than its own, where the download lands
			string work = Path.Combine(source, "work");
			Directory.CreateDirectory(work);
			using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			{
				// The trailing slash makes an empty directory entry, and Logs is deleted
				// beforehand, so its presence at the end proves extraction created it.
				archive.CreateEntry("Logs/");
				using (StreamWriter writer = new StreamWriter(archive.CreateEntry("Data/settings.txt").Open()))
				{
					writer.Write("new");
				}
			}
			Directory.CreateDirectory(home + "Data");
			File.WriteAllText(home + "Data/settings.txt", "old");
			if (Directory.Exists(home + "Logs"))
			{
				Directory.Delete(home + "Logs", true);
			}
			Environment.CurrentDirectory = work;

			// The new domain starts UpdateManager's static state fresh, and Unload discards it
			// afterwards.
			AppDomain domain = AppDomain.CreateDomain("BotUpdater", null, new AppDomainSetup { ApplicationBase = home });
			try
			{
				domain.SetData("FilePath", new Uri(zip).AbsoluteUri);
				domain.DoCallBack(Update);
				Assert.False(File.Exists(Path.Combine(work, "Package.zip")));
			}
			finally
			{
				AppDomain.Unload(domain);
				Directory.Delete(source, true);
			}

			Assert.Equal("new", File.ReadAllText(home + "Data/settings.txt"));
			Assert.True(Directory.Exists(home + "Logs"));
		}

		[Fact]
		public void ExtractZIPFileKeepsEntriesInsideTheFolder()
		{
			string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string folder = Path.Combine(source, "folder");
			string zip = Path.Combine(source, "Package.zip");
			Directory.CreateDirectory(folder);
			using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			{
				// The entry name points one level above the target folder.
				archive.CreateEntry("../outside.txt");
			}
			try
			{
				Assert.Throws<IOException>(() => UpdateManager.ExtractZIPFile(zip, folder));
				Assert.False(File.Exists(Path.Combine(source, "outside.txt")));
			}
			finally
			{
				Directory.Delete(source, true);
			}
		}

		// as MainWindow_Loaded runs it, up to ReStart, which ends the process
		private static void Update()
		{
			// Only the string set through SetData crosses into this domain.
			UpdateManager.FilePath = (string)AppDomain.CurrentDomain.GetData("FilePath");
			UpdateManager.Download();
			UpdateManager.ExtractZip();
		}
	}
}
