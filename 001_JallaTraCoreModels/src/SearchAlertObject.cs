/*
 * Containers for a search alert response: SearchAlertRootObject holds data, whose results list
 * carries SearchAlert entries, each with text fields, a nullable product id and a Tags object
 * holding a priority string.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
	public class Tags
	{
		public string priority { get; set; }
	}

	public class SearchAlert
	{
		public string analysis { get; set; }
		public string date { get; set; }
		public string title { get; set; }
		public string type { get; set; }
        public long? product_id { get; set; }
        public Tags tags { get; set; }
    }

	public class SearchAlertData
	{
		public List<SearchAlert> results { get; set; }
	}

    public class SearchAlertRootObject : ModelObject, ISearchAlertRootObject
    {
        public SearchAlertData data { get; set; }
    }
}
