/*
 * A dialog for editing an aircraft-type catalogue, which is bound as the DataContext so the grid
 * edits it directly. A mouse-button handler opens AircraftEditor for the selected row. Import
 * merges in entries from GetAllFSXTexture and reports the changes. OK writes the catalogue and
 * closes with a true result, while Cancel closes with false and does not save.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using AITrafficEditor.Data;

namespace AITrafficEditor
{
    public partial class ConfigureWindow : Window
    {
        /// <summary>
        /// This is the same object set as the DataContext, so grid edits land here and Source
        /// returns the edited catalogue.
        /// </summary>
        private Aircrafts source;

        /// <summary>
        /// Edits the given catalogue in place; MainWindow passes a clone, so Cancel keeps its own.
        /// </summary>
        public ConfigureWindow(Aircrafts source)
        {
            this.source = source;
            InitializeComponent();
            DataContext = source;
        }

        public Aircrafts Source
        {
            get { return source; }
        }

        private void OnEdit(object sender, MouseButtonEventArgs e)
        {
            // This is null when no row is selected or the row is not an Aircraft, and the method
            // then returns without opening the editor.
            Aircraft item = dataAircrafts.SelectedItem as Aircraft;

            if (item == null)
            {
                return;
            }

            AircraftEditor editor = new AircraftEditor();
            editor.Owner = this;
            // The local variable is passed by reference, so SetSource may change what item refers
            // to, but the catalogue entry is never reassigned here.
            editor.SetSource(ref item);
            editor.ShowDialog();
        }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            IList<Aircraft> removedItems;
            // The returned number counts added or updated entries, and removedItems receives the
            // dropped entries, whose titles are then appended one per line.
            int numItems = source.GetAllFSXTexture(null, out removedItems);
            string message = string.Format("{0} aircraft added or updated, {1} removed.", numItems, removedItems.Count);

            foreach (Aircraft item in removedItems)
            {
                message += Environment.NewLine + item.Title;
            }

            MessageBox.Show(message, "Import", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // BackupCSV runs before Save, so any copy it makes is taken before Save writes.
            source.BackupCSV();
            source.Save();
            // Setting DialogResult closes this modal window, and ShowDialog returns true to the
            // caller.
            DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
