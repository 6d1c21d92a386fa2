using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace penztardotnet.parameterek
{
    /// <summary>
    /// Host of the period parameter screens, one tree node each; both need an active period.
    /// </summary>
    public partial class parametertree : Window
    {
        public parametertree()
        {
            InitializeComponent();
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            T001.IsSelected = true;
            treeView.Focus();
        }

        void Window_Closed(object sender, EventArgs e)
        {
            // The screens save into the database; the windows read the periods' parameters from
            // prgvar.idoszakok, so it is reloaded, with the main window's period combo.
            (Application.Current.MainWindow as MainWindow).Idoszakok();
            Application.Current.MainWindow.Focus();
        }

        void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            using (new StackedCursorOverride(Cursors.Wait))
            {
                st.Children.Clear();
                if (prgvar.Aktidoszak_id == 0)
                    st.Children.Add(new TextBlock { Text = "Nincs aktív időszak! Az időszakok karbantartását csak ügyviteli felhasználó végezheti!", HorizontalAlignment = HorizontalAlignment.Center });
                else if (treeView.SelectedItem == T001)
                    st.Children.Add(new altparegyeb());
                else
                    st.Children.Add(new altparfokonyviszamok());
                title.Text = (treeView.SelectedItem as TreeViewItem).Header.ToString();
            }
        }
    }
}
