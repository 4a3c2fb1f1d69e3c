/*
 * Groups a form name, a method name, a list of Mnn entries and a single Pack.
 */
using System.Collections.Generic;

namespace NorvoTix.Common.MIS.Models
{
    public class Dose
    {
        public string form_name { get; set; }
        public string method_name { get; set; }
        public List<Mnn> mnn { get; set; }
        public Pack pack { get; set; }
    }
}
