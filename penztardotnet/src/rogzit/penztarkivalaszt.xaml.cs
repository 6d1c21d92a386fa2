/*
 * Lets the user choose a cash desk from a list the caller supplies, preselecting the current
 * default; on save, the chosen desk is loaded into the shared default and the user parameters are
 * written.
 */
using penztardotnet;
using System.Collections.Generic;
using System.Windows;

namespace penztardotnet.rogzit
{
    public partial class penztarkivalaszt : Window
    {
        /// <summary>
        /// Must be set before the window loads, because the Loaded handler binds the combo box to
        /// it.
        /// </summary>
        public List<hppenztar> penztarak;
        public penztarkivalaszt()
        {
            InitializeComponent();
            this.Loaded += penztarkivalaszt_Loaded;

        }

        private void penztarkivalaszt_Loaded(object sender, RoutedEventArgs e)
        {
            comboBoxpenztarak.ItemsSource = penztarak;
            comboBoxpenztarak.DisplayMemberPath = "penztarnev";
            // With a non-positive default id, nothing is preselected.
            if (prgvar.defpenztar.hppenztarid > 0)
            {
                var elem = (comboBoxpenztarak.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == prgvar.defpenztar.hppenztarid);
                if (elem != null)
                    comboBoxpenztarak.SelectedItem = elem;
                else
                    comboBoxpenztarak.SelectedIndex = 0;
            }
            buttonsave.Focus();

        }

        private void buttonsave_Click(object sender, RoutedEventArgs e)
        {
            var selectedpztr = comboBoxpenztarak.SelectedItem as hppenztar;
            if (sender == buttonsave)
            {
                // Returning here leaves DialogResult unset, so the window stays open.
                if (selectedpztr == null)
                    return;
                var pztrdata = new penztardataprovider();
                pztrdata.EgyPenztarkiolvas(selectedpztr.hppenztarid,prgvar.defpenztar);
                pztrdata.UserParamWrite();
            }
            // Any other sender closes the window with false, without saving.
            DialogResult = (sender == buttonsave);
        }
    }
}
