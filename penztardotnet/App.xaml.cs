using penztardotnet.nyitowindows;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows;

namespace penztardotnet
{
    public partial class App : Application
    {
        /// <summary>
        /// Reads the database connection from the settings file (penztardotnet.dll.config,
        /// connection string "kontir_elso"), signs the user in and shows the main window, which
        /// loads the periods.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DbProviderFactories.RegisterFactory("System.Data.SqlClient", SqlClientFactory.Instance);
            prgvar.ConnectionString = ConfigurationManager.ConnectionStrings["kontir_elso"].ConnectionString;
            if (new wind_login().ShowDialog() != true)
            {
                Shutdown();
                return;
            }
            MainWindow = new MainWindow();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
            infonews.ShowInfonews(prgvar.Cegnyitasbolcegadat.Reg, (ushort)prgvar.Regkod);
        }
    }
}
