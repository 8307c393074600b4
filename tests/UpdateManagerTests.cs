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
			// the program's own domain has a base folder that ends in a separator, as ExtractZip expects
			string home = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string zip = Path.Combine(source, "Package.zip");
			Directory.CreateDirectory(source);
			using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			{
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
			Environment.CurrentDirectory = home;

			AppDomain domain = AppDomain.CreateDomain("BotUpdater", null, new AppDomainSetup { ApplicationBase = home });
			try
			{
				domain.SetData("FilePath", new Uri(zip).AbsoluteUri);
				domain.DoCallBack(Update);
			}
			finally
			{
				AppDomain.Unload(domain);
				Directory.Delete(source, true);
			}

			Assert.Equal("new", File.ReadAllText(home + "Data/settings.txt"));
			Assert.True(Directory.Exists(home + "Logs"));
			Assert.False(File.Exists(home + "Package.zip"));
		}

		// as MainWindow_Loaded runs it, up to ReStart, which ends the process
		private static void Update()
		{
			UpdateManager.FilePath = (string)AppDomain.CurrentDomain.GetData("FilePath");
			UpdateManager.Download();
			UpdateManager.ExtractZip();
		}
	}
}
