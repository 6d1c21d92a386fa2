/*
 * A modal window that shows one image: the constructor only stores the file name, and once the
 * window has loaded, the hosted image control is added to the st panel and asked to load that
 * file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace penztardotnet.tools
{
    public partial class imageview : Window
    {
        string _filename = string.Empty;
        imageviewusercontrol host;

        public imageview(string Filename)
        {
            host = new imageviewusercontrol();
            InitializeComponent();
            _filename = Filename;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            st.Children.Add(host);
            host.ImageLoad(_filename);
        }


        private void buttonClose1_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window with a true result.
            this.DialogResult = true;
        }
    }
}
