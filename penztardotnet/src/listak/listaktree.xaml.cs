/*
 * A window with a tree of report choices that shows the chosen report in the panel st. When the
 * window loads, the item named by akttreeitem is selected and the tree gets focus. Each selection
 * change clears st and adds the report control for T001 or T002, or a notice when no current
 * period is set. The window title is then set from the selected item's header. Closing the window
 * gives focus back to the main window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace penztardotnet.listak
{
    /// <summary>
    /// Interaction logic for listaktree.xaml
    /// </summary>
    public partial class listaktree : Window
    {
        /// <summary>
        /// Name of the tree item selected on load; the constructor sets "T001", and a caller can
        /// replace it before the window loads.
        /// </summary>
        public string akttreeitem;
         public listaktree()
         {
             akttreeitem = "T001";               
             InitializeComponent();
         }
         private void Window_Loaded(object sender, RoutedEventArgs e)
         {
             akttreeitem_keres(akttreeitem);
             this.treeView.Focus();
         }
         /// <summary>
         /// Searches only two levels: top-level items, then their direct children. A top-level
         /// match is selected and expanded, while a child match is selected and its parent is
         /// expanded so the child is visible.
         /// </summary>
         void akttreeitem_keres(string itemname)
         {
             foreach (TreeViewItem item in this.treeView.Items)
             {
                 if (item.Name == itemname) { item.IsSelected = true; item.IsExpanded = true; }
                 else
                 {
                     foreach (TreeViewItem subitem in item.Items)
                     {
                         if (subitem.Name == itemname) { subitem.IsSelected = true;item.IsExpanded = true; }
                     }
                 }
             }
         }

         private void Window_Closed(object sender, EventArgs e)
         {
             Application.Current.MainWindow.Focus();
         }
        
        /// <summary>
        /// Adds a centered message to st asking the user to choose a period, in place of a report.
        /// </summary>
        private void nincsidoszak()
        {
            TextBlock t = new TextBlock();
            t.Text = "Nincs kijelölt időszak! Kérem válasszon időszakot!!";
            t.HorizontalAlignment = HorizontalAlignment.Center;
            st.Children.Add(t);
        }
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The override object is disposed when the block ends, even if building the report
            // throws.
            using (new StackedCursorOverride(Cursors.Wait))
            {
                this.st.Children.Clear();
                if ((sender as TreeView).SelectedItem == this.T001)
                {
                    // An Aktidoszak_id of 0 is treated as no period chosen, so no report is
                    // created.
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        napijelentes n = new napijelentes();
                        st.Children.Add(n);
                    }
                    else nincsidoszak();
                }
                if ((sender as TreeView).SelectedItem == this.T002)
                {
                    if (prgvar.Aktidoszak_id != 0)
                    {
                        teteleslista n = new teteleslista();
                        st.Children.Add(n);
                    }
                    else nincsidoszak();
                }
                this.title.Text = ((sender as TreeView).SelectedItem as TreeViewItem).Header.ToString();
            }
        }
    }
}
