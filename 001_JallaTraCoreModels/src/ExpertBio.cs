/*
 * Nested containers for expert profiles: ExpertBio holds a data object whose results list has one
 * ExpertBioResult per expert, each with counts, ranks, slugs and text fields.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace JallaTra.Core.Models
{
    using System.Collections.Generic;


    public class ExpertBioResult
    {
        public int id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
        public int post_count { get; set; }
        public string undertitle { get; set; }
        public string biography { get; set; }
        public string scouting_report { get; set; }
        public string twitter_username { get; set; }
        /// <summary>
        /// rank_index is a string while annual_rank and grinders_rank are ints, so comparing it
        /// numerically means parsing it first.
        /// </summary>
        public string rank_index { get; set; }
        public int annual_rank { get; set; }
        public int grinders_rank { get; set; }
        public string slug { get; set; }
        public string slug_legacy { get; set; }
        public string biography_body { get; set; }
        public string scouting_report_body { get; set; }
    }

    public class ExpertBioData
    {
        public List<ExpertBioResult> results { get; set; }
    }


    public class ExpertBio : ModelObject, IExpertBio
    {
        public ExpertBioData data { get; set; }
    }


}
