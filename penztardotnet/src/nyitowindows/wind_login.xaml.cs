/*
 * Login dialog: it prefills the last user name from the workstation XML parameters, checks the
 * name and password through penztardataprovider, and closes with DialogResult true only for a
 * valid user with a non-zero kruserid. On success the name is written back, so the next login
 * shows it. Cancel closes with false.
 */
using penztardotnet.tools;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace penztardotnet.nyitowindows
{
    /// <summary>
    /// Interaction logic for wind_login.xaml
    /// </summary>
    public partial class wind_login : Window
    {
        public wind_login()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            xml_parameterek xmlkezeles = new xml_parameterek();
            // Reads the stored name under the program code, then focuses the password box, since
            // the name is usually already filled.
            textBoxnev.Text = xmlkezeles.Munkaallomas_Paramread(ConstList.Programkod, ConstList.paraname);
            textBoxpass.Focus();
           

        }

        private void buttonse_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window when it was opened with ShowDialog.
            DialogResult = false;
        }

        private void buttonsave_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            penztardataprovider dbclient = new penztardataprovider();
            if (dbclient.UserAdatKiolvasUj(textBoxnev.Text, textBoxpass.Password))
            {
                // A passing credential check alone is not enough; prgvar.Aktuseradat.kruserid must
                // also be non-zero after the call.
                if (prgvar.Aktuseradat.kruserid != 0)
                {
                    xml_parameterek xmlkezeles = new xml_parameterek();
                    xmlkezeles.Munkaallomas_ParamModi(ConstList.Programkod, textBoxnev.Text);
                    DialogResult = true;
                }
                else
                {
                    Mouse.OverrideCursor = null;
                    MessageBox.Show(this,"Nincs érvénes belépésre feljogosított felhasználó!Azok a felhasználók léphetnek be, akik előtt be van pipálva, hogy belépőké,ezen felül megfelelőek a felhasználói jogosültságszintek beállításai!",
                 "Penztarm.net",
                 MessageBoxButton.OK, MessageBoxImage.Hand);
                    textBoxpass.Focus();
                }
            }
            else
            {
                Mouse.OverrideCursor = null;
                MessageBox.Show(this,"Nincs ilyen felhasználó,vagy a jelszó érvénytelen!",
                "Penztarm.net",
                MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Clears the wait cursor on every path, including the successful one where the dialog
            // closes.
            Mouse.OverrideCursor = null;
        }
    }
}
