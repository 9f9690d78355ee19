/*
 * ZENVOVIOGibObject pairs an id and content with an active flag; ZENVOVIOGibReturn pairs a path
 * with hasPath.
 */
namespace JallaTra.Core.Models
{
	public class ZENVOVIOGibObject
	{
		public bool active { get; set; }
		public string id { get; set; }
        public string content { get; set; }
    }

    public class ZENVOVIOGibReturn
    {
        public string path { get; set; }
		public bool hasPath { get; set; }
	}
}
