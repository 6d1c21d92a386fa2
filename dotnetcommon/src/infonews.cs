/*
 * Asks the news service for the current newsletter for a program, identified by the registration
 * string run through strproc.Md5AddSecret. If the reply status is 0, it shows the newsletter in a
 * modal rtfPopup; any exception is swallowed.
 */
using dotnetcommon.BelreVan;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;

namespace dotnetcommon
{
   public static class infonews
    {
        public static void ShowInfonews(string reg, ushort regkod)
        {
            try
            {
                NewsRequest nwr = new NewsRequest();
                nwr.RegkodMd5 = strproc.Md5AddSecret(@"YOUR_SECRET_SALT" + reg);
                nwr.PrgKod = regkod;
                nwr.Datum = DateTime.Now;
                // Tipus 0 with HirlevelAzon 0 forms the download request; rtfPopup later reuses
                // this same object with Tipus 1 to report the newsletter as read.
                nwr.Tipus = 0;
                nwr.HirlevelAzon = 0;
                IBelreVan fvSrv = new BelreVanClient();
                NewsInfoResponse newsinfo = fvSrv.DownloadNews(nwr);
                if (newsinfo.Status == 0)
                {
                    rtfPopup popupWin = new rtfPopup(nwr, newsinfo);
                    popupWin.ShowDialog();
                }
            }
            catch
            { }
        }
    }
}
