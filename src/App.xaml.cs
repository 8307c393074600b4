using System.Windows;

namespace BotUpdater
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		protected override void OnStartup(StartupEventArgs e)
		{
			// Only the first argument is used; it replaces the default download URL.
			if (e.Args.Length > 0)
			{
				UpdateManager.FilePath = e.Args[0];
			}

			base.OnStartup(e);
		}
	}
}
