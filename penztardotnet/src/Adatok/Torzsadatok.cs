/*
 * Shapes registry data for lists, edit forms and the document tree: flat rows, wrappers that pair
 * an entity with its display text, and a node type that nests itself. None of these types has a
 * set in kontir_elsoEntities, so they only hold values in memory. Nothing in them reaches the
 * database unless it is copied into an entity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Media.Imaging;

namespace penztardotnet
{
    public class PartnerDisplay
    {
        public int partnerid { get; set; }
        public string nev { get; set; }
        public string cim { get; set; }
        public string egyeb { get; set; }
        public short hasznalt { get; set; }
    }

    public class PartnerModiAdat
    {
        public partner p { get; set; }
        public List<pcsoptip> cs { get; set; }
        public int pcstipid { get; set; }
    }

    public class banktipdispl
    {
        public string displ { get; set; }
        /// <summary>
        /// dt starts as a new bank rather than null, so a fresh wrapper can be bound or read
        /// (dt.bankid, dt.banknev) and gives default values instead of throwing. devizatipdispl.dt
        /// and afatipadat.afatipdat follow the same rule.
        /// </summary>
        public bank dt { get; set; } = new bank();
    }

    public class devizatipdispl
    {
        public string displ { get; set; }
        public string devrovnev { get; set; }
        public devizatip dt { get; set; } = new devizatip();
    }

    public class devizaszamlaszamdisplay
    {
        public string f01 { get; set; }
        public string f02 { get; set; }
        public List<devizatipdispl> devizak { get; set; }
        public string selecteddeviza { get; set; }
    }

    /// <summary>
    /// NotMapped keeps this subclass of the mapped szamlatukor out of the entity model, so
    /// egyenlegdispl and the inherited fields are plain in-memory values.
    /// </summary>
    [NotMapped]
    public class fokonyvitorzsdisplay : szamlatukor
    {
        public string egyenlegdispl { get; set; }
    }

    public class fokonyvitorzsertek
    {
        public string fksz { get; set; }
        public decimal kov { get; set; }
        public decimal tart { get; set; }
    }

    public class mennyi
    {
        public int darab { get; set; }
    }

    public class afatipadat
    {
        public afatip afatipdat { get; set; } = new afatip();
    }

    public class sablon
    {
        public string displnev { get; set; }
        public string filenev { get; set; }
    }

    public class dp
    {
        public string dnem { get; set; }
    }

    public class dq
    {
        public arfolyam arf { get; set; }
    }

    public class dokdisplayseged
    {
        public int dokid { get; set; }
        public Guid? dokguid { get; set; }
        public string doknev { get; set; }
        public string dokmegjegyzes { get; set; }
        public short ev { get; set; }
        public int biztipid { get; set; }
        public int bszam { get; set; }
        public int partnerid { get; set; }
        public int kategoriaid { get; set; }
        /// <summary>
        /// dockat's key is (dokid, kategoriaid), and Entity Framework does not allow a key value to
        /// change on a tracked row. Moving a document from one category to another therefore takes
        /// a delete of the old pair and an insert of the new one.
        /// </summary>
        public int kategoriaid_old { get; set; }
    }

    public class dokTreeAdat
    {
        public int id { get; set; }
        public int foid { get; set; }
        public int tipus { get; set; }
        public string Name { get; set; }
        public BitmapSource imgsource { get; set; }
        public short ev { get; set; }
        public int biztipid { get; set; }
        public int bszam { get; set; }
        public int partnerid { get; set; }
        public int dokid { get; set; }
        /// <summary>
        /// dokguid is a non-nullable Guid here, while dokumentumok and dokdisplayseged allow null.
        /// A null source value has to become some Guid before it can be put in a node.
        /// </summary>
        public Guid dokguid { get; set; }
        /// <summary>
        /// Children holds nodes of the same type, so the tree can be any depth. It is not created
        /// here and stays null until it is filled.
        /// </summary>
        public List<dokTreeAdat> Children { get; set; }
    }
}
