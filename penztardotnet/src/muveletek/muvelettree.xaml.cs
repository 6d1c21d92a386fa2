/*
 * Hosts the operations screens in one window: a tree on the left picks which user control fills
 * the `st` panel. Selecting a node clears `st` and adds the matching control (`nyomtat`,
 * `sztorno`, `feladas` or `feladaskarbantartas`) when `prgvar.Aktidoszak_id` is non-zero. With no
 * active period it adds a warning text instead. On load the node named by `akttreeitem` is
 * selected, which triggers the same handler, and closing the window hands focus back to the main
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Runtime.Serialization.Json;
using System.Data.SqlClient;

namespace penztardotnet.muveletek
{
    public partial class muvelettree : System.Windows.Window
    {
        /// <summary>
        /// Name of the node to preselect on load; the constructor sets "T001", and a caller can
        /// overwrite it before the window loads.
        /// </summary>
        public string akttreeitem;

        public muvelettree()
        {
          akttreeitem = "T001";
          this.InitializeComponent();
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
         // Setting `IsSelected` raises `SelectedItemChanged`, so the panel is filled without a
         // click.
         akttreeitem_keres(akttreeitem);
         treeView.Focus();
        }

        /// <summary>
        /// Matches by element `Name` on the top level and one level of children only, so deeper
        /// nodes are never found. A child match also expands its parent so the selection is
        /// visible.
        /// </summary>
        void akttreeitem_keres(string itemname)
        {
            foreach (TreeViewItem item in this.treeView.Items)
            {
                if (item.Name == itemname)
                {
                    item.IsSelected = true;
                    //a szülőt lenyitjuk
                    item.IsExpanded = true;
                }
                else
                {
                    //belépünk a belső ágakba is
                    foreach (TreeViewItem subitem in item.Items)
                    {
                        if (subitem.Name == itemname)
                        {
                            subitem.IsSelected = true;
                            item.IsExpanded = true;
                        }
                    }
                }
            }
        }

        void Window_Closed(object sender, EventArgs e)
        {
            // Returns focus to the application's main window once this window closes.
            System.Windows.Application.Current.MainWindow.Focus();
        }

        /// <summary>
        /// Used in place of any screen when `Aktidoszak_id` is 0, meaning no active period.
        /// </summary>
        void nincsidoszak()
        {
            TextBlock txt = new TextBlock();
            txt.Text = "Nincs aktív időszak! Az időszakok karbantartását csak ügyviteli felhasználó végezheti!";
            txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            st.Children.Add(txt);
        }

        void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // Cleared first so the panel only holds the control added for the current
                // selection.
                st.Children.Clear();
                if ((sender as TreeView).SelectedItem == T001)
                {
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        nyomtat ny = new nyomtat();
                        st.Children.Add(ny);
                    }
                    else
                    {
                        nincsidoszak();
                    }
                }

                if ((sender as TreeView).SelectedItem == T002)
                {
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        sztorno szt = new sztorno();
                        st.Children.Add(szt);
                    }
                    else
                    {
                        nincsidoszak();
                    }
                }

                // The parent node `T003` and its child `T0031` open the same `feladas` screen.
                if ((sender as TreeView).SelectedItem == T003 || (sender as TreeView).SelectedItem == T0031)
                {
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        feladas fe = new feladas();
                        st.Children.Add(fe);
                    }
                    else
                    {
                        nincsidoszak();
                    }
                }

                if ((sender as TreeView).SelectedItem == T0032)
                {
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        feladaskarbantartas fel = new feladaskarbantartas();
                        st.Children.Add(fel);
                    }
                    else
                    {
                        nincsidoszak();
                    }
                }

                // Runs for every selection, so a node with no matching branch above still updates
                // the title but leaves the panel empty.
                title.Text = (((sender as TreeView).SelectedItem as TreeViewItem).Header.ToString());
            }
        }

        void T003_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanding `T003` also selects it, which shows the `feladas` screen.
            if (sender == T003) akttreeitem_keres("T003");
        }
    }
}
