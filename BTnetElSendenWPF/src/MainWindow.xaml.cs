/*
 * Main window that shows an environment tag in its title and passes each button click to one
 * shared ElaSendClass instance. It subscribes to that instance's RefreshDataGrid event before
 * calling Aktualisieren, so both grids are rebound whenever the instance raises it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using BTnetElSendenWPF.ElaService;

namespace BTnetElSendenWPF
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Single instance whose SendData and SendedData lists back both grids; every handler works
        /// on it.
        /// </summary>
        ElaSendClass elaSend = new ElaSendClass();

        public MainWindow()
        {
            InitializeComponent();
            
            // Picks the title tag by substring match on the configured service endpoint; the first
            // matching branch wins, and an unmatched endpoint gets the fallback tag.
            if (BTnetElSendenWPF.Properties.Settings.Default.svcendpoint.Contains("web-vprd.services.example"))
            {
                MainWindowName.Title += " (Vprd)";
            }
            else if (BTnetElSendenWPF.Properties.Settings.Default.svcendpoint.Contains("testserver.example"))
            {
                MainWindowName.Title += " (Test)";
            }
            else if (BTnetElSendenWPF.Properties.Settings.Default.svcendpoint.Contains("web.services.example"))
            {
                MainWindowName.Title += " (Prod)";
            }
            else
            {
                MainWindowName.Title += " (unkebannt)";
            }
            
            // Subscribing before Aktualisieren lets a refresh raised during that first load
            // already reach the grids.
            elaSend.RefreshDataGrid += new ElaSendClass.RefreshDataGridHandler(elaSend_RefreshDataGrid);

            elaSend.Aktualisieren();
        }
        private void elaSend_RefreshDataGrid()
        {
            SendDataGrid.ItemsSource = elaSend.SendData;
            SendedDataGrid.ItemsSource = elaSend.SendedData;

            // Refresh makes each grid re-read its collection, so changed contents show even when
            // the same list object is assigned again.
            SendDataGrid.Items.Refresh();
            SendedDataGrid.Items.Refresh();
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e) { Application.Current.Shutdown(); }
        private void BeendenItem_Click(object sender, RoutedEventArgs e) { Application.Current.Shutdown(); }
        private void ShowButton_Click(object sender, RoutedEventArgs e)
        {
            elaSend.Anzeigen(false);
        }
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {            
            elaSend.Loeschen();
        }
        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            
            elaSend.Senden(false);
        }
        private void ShowButton1_Click(object sender, RoutedEventArgs e)
        {
            elaSend.Anzeigen(true);
        }
        private void SendNewButton_Click(object sender, RoutedEventArgs e)
        {
            
            elaSend.Senden(true);
        }
        private void TestantragButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SendDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        
        private void ClearButton1_Click(object sender, RoutedEventArgs e)
        {
            elaSend.LoeschenGesendet();
        }
    }
}
