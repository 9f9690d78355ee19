/*
 * User holds a username, a group id and a session key; ToString prints only the first two, so the
 * session key does not appear in its output.
 */
using System.Collections.Concurrent;

namespace JallaTra.Core.Models
{
	using Newtonsoft.Json;

	public class User : ModelObject, IUser
	{
        #region IUser
        public string Username { get; set; }
        public int GroupId { get; set; }
        public string SessionKey { get; set; }
        #endregion

        public override string ToString() {
			return string.Format("[User: Username={0}, GroupId={1}]", Username, GroupId);
		}

	}
}
