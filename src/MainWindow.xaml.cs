/*
 * After the window loads, runs the update in a fixed order (download, extract, restart), pausing
 * one second before each step without blocking the UI thread.
 */
using System.Threading.Tasks;
using System.Windows;

namespace BotUpdater
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			this.InitializeComponent();
			this.Loaded += new RoutedEventHandler(this.MainWindow_Loaded);
		}

		private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			await Task.Delay(1000);

			UpdateManager.Download();

			await Task.Delay(1000);

			UpdateManager.ExtractZip();

			await Task.Delay(1000);

			UpdateManager.ReStart();
		}
	}
}
