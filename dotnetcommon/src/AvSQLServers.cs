/*
 * Builds a list of SQL Server instance names by trying three sources in turn. It first asks SMO to
 * enumerate servers. Only if that finds nothing does it read instance names from this machine's
 * registry, in the 32-bit view and, on a 64-bit OS, the 64-bit view too. If the list is still
 * empty, it returns one assumed local SQLEXPRESS name.
 */
using Microsoft.SqlServer.Management.Smo;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace dotnetcommon
{
    public static class AvSQLServers
    {
        /// <summary>
        /// localonly is passed only to the SMO enumeration; the registry and final fallbacks always
        /// describe this machine.
        /// </summary>
        public static List<string> GetAvSQLServers(bool localonly)
        {
            List<string> AvSQLServersL = new List<string>();
            DataTable servers = SmoApplication.EnumAvailableSqlServers(localonly);
            foreach (DataRow drv in servers.Rows)
            {
                // A missing instance name arrives as DBNull, which the as-cast turns into null, so
                // a default instance is listed by its server name alone.
                if (drv["InstanceName"] as string != null)
                    AvSQLServersL.Add(drv["Server"] + @"\" + drv["InstanceName"]);
                else
                    AvSQLServersL.Add(drv["Server"].ToString());
            }
            if (AvSQLServersL.Count == 0)
            {
                var view = RegistryView.Registry32;
                RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
                baseKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");
                object value = null;
                if (baseKey != null)
                {
                    value = baseKey.GetValue("Mssqlserver");
                }
                List<string> instances = null;
                if (value != null)
                {
                    instances = ((string[])value).ToList<string>();
                }
                // The same key is read again through the 64-bit view, because a 32-bit process
                // otherwise sees only the redirected 32-bit registry; its names are appended.
                if (Environment.Is64BitOperatingSystem)
                {
                    view = RegistryView.Registry64;
                    baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
                    baseKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");
                    value = null;
                    if (baseKey != null)
                    {
                        value = baseKey.GetValue("Mssqlserver");
                    }
                    if (value != null)
                    {
                        string[] instances2 = (string[])value;
                        if (instances == null)
                        {
                            instances = instances2.ToList<string>();
                        }
                        else
                        {
                            instances.AddRange(instances2);
                        }
                    }
                }
                if (instances != null)
                {
                    foreach(string instance in instances)
                    {
                        string sslocal = Environment.MachineName;
                        // MSSQLSERVER marks the default instance, which is addressed by machine
                        // name only; machine PC1 with MSSQLSERVER and SQLEXPRESS yields PC1 and
                        // PC1\SQLEXPRESS.
                        if (instance != "MSSQLSERVER")
                        {
                            sslocal = Environment.MachineName + @"\" + instance;
                        }
                        // Names are upper-cased before the duplicate check, so an instance found
                        // in both registry views is listed once.
                        if (!AvSQLServersL.Contains(sslocal.ToUpper()))
                        {
                            AvSQLServersL.Add(sslocal.ToUpper());
                        }
                    }
                }
            }
            if (AvSQLServersL.Count == 0)
            {
                AvSQLServersL.Add(Environment.MachineName + @"\SQLEXPRESS");
            }
            return AvSQLServersL;
        }
    }
}
