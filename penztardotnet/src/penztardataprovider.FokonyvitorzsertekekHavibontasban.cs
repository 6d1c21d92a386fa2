/*
 * Runs one raw SQL statement against the database behind an Entity Framework context and returns
 * its rows as a list of fokonyvitorzsertek objects. The caller may pass a context, or pass null to
 * use the class's shared wkdc field. The statement text is built step by step from fragments that
 * iAGT7PZUW returns for integer keys. The only outside value in the query is iid, which is bound
 * as a single SqlParameter rather than written into the text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

using m4bpguG5abU260W8Ln = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln;
namespace penztardotnet
{
    /// <summary>
    /// penztár adatprovider osztálya
    /// </summary>
    public partial class penztardataprovider
    {
        /// <summary>
        /// Az érték hozzáadva oszlop kiszámolása egyben
        /// </summary>
        /// <param name="wkdcx">a kontextus</param>
        /// <param name="iid">a host id-je</param>
        /// <returns>minden fokönyvi </returns>
        public List<fokonyvitorzsertek> GettAllFokonyvitorzsertekHavibontasban(kontir_elsoEntities wkdcx, int iid)
        {
            // Holds the context the query actually runs on. No context is created here, so nothing
            // is disposed and ownership stays with whoever supplied it.
            kontir_elsoEntities xwkdc;
            // A null argument selects the wkdc field declared in another part of this partial
            // class. If that field is also null, the Database access further down throws
            // NullReferenceException.
            if (wkdcx == null)
            {
                xwkdc = wkdc;
            }
            else
            {
                xwkdc = wkdcx;
            }
            // Collects the query text. The order of the appends below is the order of the SQL
            // text, so moving, removing or duplicating any line changes the statement that reaches
            // the server.
            string x = string.Empty;
            // Each fragment is looked up by its integer key, and many keys recur. The run 76684,
            // 76768, 76828 appears six times, and 77900 appears after most closing runs. This
            // means the same stored fragment is reused wherever the statement repeats a piece.
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76454);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(59150);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(58006);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76606);
            // From here the text is built from repeating groups. Each group starts with 76684,
            // 76768, 76828, and the groups differ mainly in the keys placed between these
            // recurring pieces.
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76684);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76768);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76864);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76896);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76910);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76924);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77090);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77172);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77302);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77440);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77544);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77690);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77912);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78012);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77172);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78082);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77440);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77544);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77690);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78206);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76896);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76910);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76924);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78232);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78314);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78444);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77912);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78582);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78314);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78652);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            // The pair 78776, 60764 is appended here and again after the second and third groups.
            // It marks the same boundary each time, so any new group should be closed with the
            // same pair to keep the structure consistent.
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78776);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(60764);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78800);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78894);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76684);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76768);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(58146);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78948);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76684);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76768);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76864);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76896);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79026);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76924);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76910);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78314);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79108);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77912);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79254);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78314);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79324);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78206);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76896);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76910);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76924);
            // This repeats the shape of the group starting at 71, with different keys in the
            // varying positions: 79456, 79538, 79684, 79822 instead of 78232, 78314, 78444.
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79456);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77172);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79538);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77440);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79684);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79822);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77912);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79968);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77172);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80038);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77440);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79684);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(79822);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78776);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(60764);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78800);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80170);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76684);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76768);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(58146);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80224);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76684);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76768);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76864);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76896);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80302);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76924);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76910);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80384);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80522);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77912);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80660);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80730);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80522);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78206);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76896);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76910);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76924);
            // This is the third variant of the same shape, using 80854, 80936, 81074. 81074
            // appears twice in it, so those two positions share one fragment.
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80854);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(80936);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(81074);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77912);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(81212);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(81282);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(81074);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(78776);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(60764);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(81406);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(81540);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76684);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76768);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(76828);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(77900);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(66566);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(81594);
            x += m4bpguG5abU260W8Ln.iAGT7PZUW(81648);
            // SqlQuery maps each result column to the fokonyvitorzsertek property with the
            // matching name. Columns with no matching property are ignored, and a property with no
            // column keeps its default. The parameter name comes from key 55324 and must match a
            // placeholder inside the assembled text, otherwise the server rejects the statement as
            // using an undeclared variable. Because iid travels as a parameter value, changing it
            // never alters the SQL text. The returned query is deferred: nothing executes on this
            // line.
            var oc = xwkdc.Database.SqlQuery<fokonyvitorzsertek>(x, new object[] { new System.Data.SqlClient.SqlParameter(m4bpguG5abU260W8Ln.iAGT7PZUW(55324), iid) });
            // ToList executes the query now, while the chosen context is still usable, and buffers
            // every row. A query that matches nothing yields an empty list, not null. Each call
            // goes to the database again, since nothing is cached here.
            return oc.ToList();
        }
    
    }
}
