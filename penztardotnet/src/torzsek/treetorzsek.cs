/*
 * A window with a tree on one side and a panel st that shows the control belonging to the selected
 * tree item. On load, the item whose Name equals akttreeitem is selected. Only top-level items and
 * their direct children are searched, and the top-level item holding the match is expanded.
 * Selecting an item raises SelectedItemChanged, which clears st, builds the matching control and
 * sets the title from the item's header. Several items need an active period (prgvar.Aktidoszak_id
 * other than 0) and show a notice text instead when there is none. Closing the window returns
 * focus to the main window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace penztardotnet.torzsek
{
    public partial class treetorzsek : Window
    {
        /// <summary>
        /// Name of the tree item to preselect. A caller can change it before the window loads; the
        /// default opens the hppenztarwind view.
        /// </summary>
        public string akttreeitem = "T008";
        public treetorzsek()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The foreach casts require every top-level and child item to be a TreeViewItem.
            foreach (TreeViewItem elem in treeView.Items)
            {
                if (elem.Name == akttreeitem)
                {
                    elem.IsSelected = true;
                    elem.IsExpanded = true;
                }
                else
                    foreach (TreeViewItem subelem in elem.Items)
                    {
                        if (subelem.Name == akttreeitem)
                        {
                            subelem.IsSelected = true;
                            // For a child match the parent is expanded, so the selected child is
                            // visible.
                            elem.IsExpanded = true;
                        }
                    }
            }

            treeView.Focus();
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.MainWindow.Focus();
        }

        /// <summary>
        /// Shown in place of a view that needs an active period. The caller has already cleared the
        /// panel.
        /// </summary>
        void nincsidoszak()
        {
            TextBlock tb = new TextBlock();
            tb.Text = res.nincsaktidoszak;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            st.Children.Add(tb);
        }

        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The wait cursor stays up while the chosen control is built, and is restored when the
            // using block disposes the override.
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // The checks below are separate ifs, but each compares against a different item,
                // so at most one control or notice ends up in st.
                st.Children.Clear();

                if ((sender as TreeView).SelectedItem == T002)
                {
                    torzsek.partnerek pu = new partnerek();
                    st.Children.Add(pu);

                }
                if ((sender as TreeView).SelectedItem == T003)
                {
                    torzsek.arfolyamok pu = new arfolyamok();
                    st.Children.Add(pu);
                }
            if ((sender as TreeView).SelectedItem == T004)
                {
                    wind_afatipusok pu = new wind_afatipusok();
                    st.Children.Add(pu);
                }

                if ((sender as TreeView).SelectedItem == T001)
                {
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        fokonyvitorzs pu = new fokonyvitorzs();
                        st.Children.Add(pu);
                    }
                    else
                    {
                        nincsidoszak();
                    }
                }
                // T005 and T0051 both open felbonttipwind with Tipus 0, while T0052 and T0053 pass
                // 1 and 2.
                if ((sender as TreeView).SelectedItem == T005 || (sender as TreeView).SelectedItem == T0051)
                {
                    felbonttipwind pu = new felbonttipwind();
                    pu.Tipus = 0;
                    st.Children.Add(pu);
                }
                if ((sender as TreeView).SelectedItem == T0052)
                {
                    felbonttipwind pu = new felbonttipwind();
                    pu.Tipus = 1;
                    st.Children.Add(pu);
                }
                if ((sender as TreeView).SelectedItem == T0053)
                {
                    felbonttipwind pu = new felbonttipwind();
                    pu.Tipus = 2;
                    st.Children.Add(pu);
                }
                // T006 and T0061 open the same akk view with Tipus 0, provided a period is active.
                if ((sender as TreeView).SelectedItem == T006 || (sender as TreeView).SelectedItem == T0061)
                {
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        akk pu = new akk();
                        pu.Tipus = 0;
                        st.Children.Add(pu);
                    }
                    else
                    {
                        nincsidoszak();
                    }
                }
                if ((sender as TreeView).SelectedItem == T007)
                {
                    cimletwind pu = new cimletwind();
                    st.Children.Add(pu);
                }
                if ((sender as TreeView).SelectedItem == T008)
                {
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        torzsek.hppenztarwind pu = new hppenztarwind();
                        st.Children.Add(pu);
                    }
                    else
                    {
                        nincsidoszak();
                    }
                }


                // This runs for every selection, so an item that matches no branch above leaves st
                // empty but still sets the title.
                title.Text = ((sender as TreeView).SelectedItem as TreeViewItem).Header.ToString();
            }
        }
    }
}
