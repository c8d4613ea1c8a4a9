// Stand-in for the row classes of the maker's database assembly (cylatroDatabase): one class a table,
// cylatro<Name>Base for dbo.t<Name>, one property a column.
using System;

namespace cylatroDatabase.classes.cylatroDBClasses
{
    public class cylatroLizenzBase
    {
        public string cAuthId { get; set; }

        public string cAuthToken { get; set; }

        public DateTime dDatum { get; set; }

        public byte[] bSignatur { get; set; }

        public byte[] bLizenzen { get; set; }
    }

    public class cylatroLizenzlogBase
    {
        public DateTime dDatum { get; set; }

        public string cLog { get; set; }

        public int nTyp { get; set; }

        public string cAufruf { get; set; }
    }
}
