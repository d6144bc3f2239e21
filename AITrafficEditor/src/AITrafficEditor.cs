/*
 * Holds the application's windows and the event-argument types they report with. An unhandled
 * dispatcher exception opens a window showing its full text and is marked handled, so the app
 * keeps running. The main window checks two required install paths. If both are found, it loads
 * the default aircraft list behind a splash window. If either is missing, it closes itself once
 * initialized. Configuration edits a clone of that list, and opening a traffic file deserializes
 * it before passing it to the same traffic dialog used for new files.
 */
using System;
using System.Windows;
using System.IO;
using AITrafficEditor.Utility;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Markup;
using System.Xaml;
using AITrafficEditor.Data;
using System.Windows.Threading;
using System.Threading;
namespace AITrafficEditor {
	public partial class App : Application {
		private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
			new Unhandled(e.Exception).ShowDialog();
			e.Handled = true;
		}
	}
	public partial class SplashWindow : Window {
		public SplashWindow() {
			InitializeComponent();
		}
	}
	public partial class ReadMe : Window {
		public ReadMe() {
			InitializeComponent();
		}
		private void Button_Click(object sender, RoutedEventArgs e) {
			Close();
		}
	}
	public partial class Unhandled : Window {
		private Exception ex;
		public Unhandled(Exception ex) {
			this.ex = ex;
			// The handler is attached before InitializeComponent so it runs once the named
			// elements such as display exist; a null exception leaves the text box as the markup
			// set it.
			Initialized += new EventHandler(Unhandled_Initialized);
			InitializeComponent();
		}
		private void Unhandled_Initialized(object sender, EventArgs e) {
			if (ex == null)
				return;
			display.Text = ex.ToString();
		}
		private void Button_Click(object sender, RoutedEventArgs e) {
			Close();
		}
	}
	public partial class MainWindow : Window {
		private Data.Aircrafts aircrafts;
		private bool isError;
		public MainWindow() {
			isError = false;
			// Only the first missing path is reported, since the SDK check is skipped once the
			// simulator path fails.
			if (string.IsNullOrEmpty(MSFsxPaths.FsxPath)) {
				MessageBox.Show("Can't find the required Microsoft Flight Simulator X", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				isError = true;
			} else if (string.IsNullOrEmpty(MSFsxPaths.SdkPath)) {
				MessageBox.Show("Can't find the required Microsoft Flight Simulator SDK", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				isError = true;
			}
			if (!isError) {
				SplashWindow splash = new SplashWindow();
				splash.Show();
				aircrafts = new Data.Aircrafts();
				aircrafts.LoadDefaultAircraftFile(null);
				// This blocks the UI thread, keeping the splash visible for one second after
				// loading finishes.
				Thread.Sleep(1000);
				splash.Close();
			}
			// The constructor cannot close the window itself, so isError is kept until Initialized
			// fires and MainWindow_Initialized closes it there.
			Initialized += new EventHandler(MainWindow_Initialized);
			InitializeComponent();
		}
		void MainWindow_Initialized(object sender, EventArgs e) {
			if (isError) {
				Close();
			}
		}
		private void OnConfigure(object sender, RoutedEventArgs e) {
			// The dialog edits a clone, so cancelling leaves the current list untouched; on OK the
			// dialog's Source replaces it, possibly as a different object.
			Data.Aircrafts source = aircrafts.Clone() as Data.Aircrafts;
			ConfigureWindow wnd = new ConfigureWindow(source);
			if (wnd.ShowDialog() == true) {
				aircrafts = wnd.Source;
			}
		}
		private void OnClose(object sender, EventArgs e) {
			Close();
		}
		private void OnNewAITraffic(object sender, EventArgs e) {
			// A null source makes the dialog start an empty traffic file.
			CreateAITraffic dlg = new CreateAITraffic(aircrafts, null);
			dlg.ShowDialog();
		}
		private void OnOpenAITraffic(object sender, EventArgs e) {
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.InitialDirectory = "c:\\";
			openFileDialog.Filter = "A.I. Traffic Files (*.ait)|*.ait";
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = true;
			openFileDialog.CheckPathExists = true;
			openFileDialog.Multiselect = false;

			if (openFileDialog.ShowDialog(this) == false) {
				return;
			}
			Data.AirCraftInformations source = null;
			try {
				using (FileStream reader = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
					// Only the data library's types can be named in the file, so it can create nothing else.
					source = XamlServices.Load(new XamlXmlReader(reader, new XamlSchemaContext(new[] { typeof(Data.AirCraftInformations).Assembly }))) as Data.AirCraftInformations;
				}
			} catch (Exception ex) {
				// Any read or parse failure is shown and aborts before the dialog opens.
				MessageBox.Show(ex.Message, "Failed to open the A.I. Traffic file", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			CreateAITraffic dlg = new CreateAITraffic(aircrafts, source);
			dlg.ShowDialog();
		}
		private void OnReadMe(object sender, EventArgs e) {
			ReadMe dlg = new ReadMe();
			dlg.ShowDialog();
		}
		private void OnDonate(object sender, EventArgs e) {
			Donate donate = new Donate();
			donate.ShowDialog();
		}
	}
	public partial class Donate : Window {
		public Donate() {
			Initialized += new EventHandler(Donate_Initialized);
			InitializeComponent();
		}
		void Donate_Initialized(object sender, EventArgs e) {
			try {
				// The page is looked up next to the executable, so it must ship in the startup
				// folder.
				string htmlPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "index.html");
				Uri uri = new Uri(htmlPath, UriKind.RelativeOrAbsolute);
				docDisp.Navigate(uri);
			} catch {
				MessageBox.Show("Can't find index.html", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
		private void Button_Click(object sender, RoutedEventArgs e) {
			Close();
		}
	}
	/// <summary>
	/// Count carries the number passed in by whoever raises the event.
	/// </summary>
	public class LoadTextureDoneEventArgs : EventArgs {
		private int count;
		public LoadTextureDoneEventArgs(int count) {
			this.count = count;
		}
		public int Count {
			get {
				return count;
			}
		}
	}
	public class SaveTextureDoneEventArgs : EventArgs {
		public SaveTextureDoneEventArgs() : base() {
		}
	}
	public class MessageEventArgs : EventArgs {
		private string message;
		private bool needsNewLine;
		public MessageEventArgs(string message, bool needsNewLine) {
			this.message = message;
			this.needsNewLine = needsNewLine;
		}
		/// <summary>
		/// Messages built without a flag default to no trailing new line.
		/// </summary>
		public MessageEventArgs(string message) {
			this.message = message;
			this.needsNewLine = false;
		}
		public string Message {
			get {
				return message;
			}
		}
		public bool NeedsNewLine {
			get {
				return needsNewLine;
			}
		}
	}
	/// <summary>
	/// Pairs a message with the aircraft it concerns, so a handler can tell which entry failed.
	/// </summary>
	public class ErrorEventArgs : EventArgs {
		private Data.Aircraft aircraft;
		private string message;
		public ErrorEventArgs(Data.Aircraft aircraft, string message) {
			this.aircraft = aircraft;
			this.message = message;
		}
		public Data.Aircraft Aircraft {
			get {
				return aircraft;
			}
		}
		public string Message {
			get {
				return message;
			}
		}
	}
}
