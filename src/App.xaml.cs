using System.Linq;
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
			if ((from s in e.Args where true select s).Count() > 0)
			{
				UpdateManager.FilePath = e.Args[0];
			}

			base.OnStartup(e);
		}
	}
}
