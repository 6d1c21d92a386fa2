/*
 * Reads breakdown types for selection lists and clears a user's stored code. Both list methods
 * open a short-lived context and return a fresh list sorted by fbontnev. UserbiztkodDel works on
 * the shared wkdc.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public List<felbonttipkhp> GetAllFelbonttip(Int16 tipus, List<felbonttipkhp> ret = null)
        {
            List<felbonttipkhp> temp;
            using (kontir_elsoEntities wkdc = new kontir_elsoEntities(ConnString))
            {
                if (ret == null)
                {
                    temp = new List<felbonttipkhp>();
                }
                else
                    temp = ret;
                // Only active rows (felbaktiv == 1) of the kind are returned, and the list is
                // built before the context is disposed.
                temp = wkdc.felbonttipkhp.Where(t => t.fbonttip.Equals(tipus) && t.felbaktiv == 1).OrderBy(t => t.fbontnev).ToList();
            }
            return temp;
        }

        public List<felbonttipkhp> GetAllFelbonttipmind(Int16 tipus, List<felbonttipkhp> ret = null)
        {
            List<felbonttipkhp> temp;
            using (kontir_elsoEntities wkdc = new kontir_elsoEntities(ConnString))
            {
                if (ret == null)
                {
                    temp = new List<felbonttipkhp>();
                }
                else
                    temp = ret;
                // Same as GetAllFelbonttip, but it also returns inactive rows.
                temp = wkdc.felbonttipkhp.Where(t => t.fbonttip.Equals(tipus)).OrderBy(t => t.fbontnev).ToList();
            }
            return temp;
        }


        public bool UserbiztkodDel(int uid)
        {
            try
            {
                // Nulls biztkod and generalva on each row with this user id; an unknown uid still
                // returns true with nothing changed, while any exception returns false.
                foreach (var user in wkdc.kruser.Where(t => t.kruserid.Equals(uid)))
                {
                    user.biztkod = null;
                    user.generalva = null;
                }
                wkdc.SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

    }

}
