/*
 * Shows a downloaded newsletter in a dialog owned by the main window. If the user ticks the
 * confirmation box and presses btOk, it reports the newsletter as read. The constructor only
 * stores data; content is rendered on Loaded.
 */
using dotnetcommon.BelreVan;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;
using System.Windows.Controls;

namespace dotnetcommon
{
    /// <summary>
    /// Interaction logic for rtfPopup.xaml
    /// </summary>
    public partial class rtfPopup : Window
    {
        public rtfPopup(NewsRequest nwr, NewsInfoResponse resp)
        {
            InitializeComponent();
            Resp = resp;
            Nwr = nwr;
            txtTitle.Text = string.Format("Hírlevél {0}. szám", Resp.HirlevelDb);
            Owner = Application.Current.MainWindow;
            rtf = Resp.HirlevelSzoveg;
            this.Loaded += OnLoaded;
        }

        string rtf = string.Empty;
        private NewsInfoResponse Resp { 
            get; 
            set; 
        }

        private NewsRequest Nwr
        {
            get;
            set;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The text goes to the browser control as HTML, and an empty page stands in when it is
            // null or empty.
            browser.NavigateToString(string.IsNullOrEmpty(rtf) ? "<html><body></body></html>" : rtf);
            checkBoxRead.Content = "A hírlevél minden lényeges pontját megértettem.";
            btOk.Content = "BEZÁR";
        }


            private void btOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (checkBoxRead.IsChecked == true)
                {
                    using BelreVanClient fvSrv = new BelreVanClient();
                    // The original request is reused with Tipus 1 and the received HirlevelAzon,
                    // so the read report names the newsletter just shown.
                    Nwr.Datum = DateTime.Now;
                    Nwr.HirlevelAzon = Resp.HirlevelAzon;
                    Nwr.Tipus = 1;
                    fvSrv.ReadedNews(Nwr);
                }
            }
            catch
            { }
            // Report errors are ignored so the dialog still closes; the result is true only when
            // closed through btOk.
            DialogResult = (sender == btOk);//Kilépés 
        }
    }
}
