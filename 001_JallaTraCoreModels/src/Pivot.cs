/*
 * Types that describe a user account response. UserObject wraps Data, whose results is a single
 * UserData, and UserData branches into group memberships and purchased products. Each UserProduct
 * nests a Product, which in turn nests the LoginSite and LoginSport it belongs to, with their
 * per-sport positions, salary caps, season bounds and position lists. Only Product derives from
 * ModelObject and implements IProduct; the rest are plain property holders. Many flags, dates and
 * counts are typed string or object rather than bool, DateTime or a number, so readers must
 * convert them before comparing.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace JallaTra.Core.Models
{
	using System.Collections.Generic;


/// <summary>
/// Pivot holds user_id and group_id as strings, while Group.id beside it is a long, so matching
/// them needs a conversion.
/// </summary>
public class Pivot
	{
        #region IPivot

        public string user_id { get; set; }
		public string group_id { get; set; }
        #endregion
    }

	public class Group
	{
        #region IGroup

        public long id { get; set; }
		public string name { get; set; }
		public Pivot pivot { get; set; }
		public string slug { get; set; }
		public string slug_legacy { get; set; }
        #endregion
    }

	/// <summary>
	/// The shape differs by sport: nfl, mlb, nba, nhl and cfb are object so any value fits, cbb is
	/// a list of object and pga a list of strings, so code that reads one must check its runtime
	/// type.
	/// </summary>
	public class Positions
	{
        #region IPositions

        public object nfl { get; set; }
		public object mlb { get; set; }
		public object nba { get; set; }
		public object nhl { get; set; }
		public object cfb { get; set; }
		public List<object> cbb { get; set; }
		public List<string> pga { get; set; }
        #endregion
    }

	/// <summary>
	/// Each sport has one non-nullable long, so an unset cap reads as 0 rather than null.
	/// </summary>
	public class SalaryCaps
	{
        #region ISalaryCaps

        public long mlb { get; set; }
		public long nba { get; set; }
		public long nfl { get; set; }
		public long nhl { get; set; }
		public long cfb { get; set; }
		public long pga { get; set; }
        #endregion
    }

	/// <summary>
	/// Settings such as active, purchasable and featured are strings rather than bools, so a test
	/// on one must compare text; order is also a string, so sorting by it orders as text, where
	/// "10" comes before "9".
	/// </summary>
	public class LoginSite
	{
        #region ILoginSite

        public long id { get; set; }
		public string name { get; set; }
		public string url { get; set; }
		public string review_id { get; set; }
		public string keywords { get; set; }
		public string lineups { get; set; }
		public string order { get; set; }
		public string advertised { get; set; }
		public string purchasable { get; set; }
		public string active { get; set; }
		public string taggable { get; set; }
		public string linkable { get; set; }
		public string incentives { get; set; }
		public string featured { get; set; }
		public string promotional { get; set; }
		public string aliased { get; set; }
		public string alert { get; set; }
		public string description { get; set; }
		public string abbreviation { get; set; }
		public string deposit_match { get; set; }
		public string highlight_value { get; set; }
		public string slug { get; set; }
		public string slug_legacy { get; set; }
		public Positions positions { get; set; }
		public SalaryCaps salary_caps { get; set; }
		public string parsed_description { get; set; }
        #endregion
    }

	/// <summary>
	/// start and end are strings, as are the three season date fields on LoginSport, so any date
	/// logic must parse them.
	/// </summary>
	public class Season
	{
        #region ISeason

        public string start { get; set; }
		public string end { get; set; }
        #endregion
    }

	public class Position
	{
        #region IPosition

        public long id { get; set; }
		public string sport_id { get; set; }
		public string name { get; set; }
		public string hashtag { get; set; }
        #endregion
    }

	public class LoginSport
	{
        #region ILoginSport

        public long id { get; set; }
		public string name { get; set; }
		public string hashtag { get; set; }
		public string preseason_start { get; set; }
		public string season_start { get; set; }
		public string season_end { get; set; }
		public string slug { get; set; }
		public string slug_legacy { get; set; }
		public Season season { get; set; }
		public List<Position> positions { get; set; }
        #endregion
    }

    /// <summary>
    /// id, site_id and sport_id are nullable, so an absent value stays null; price is a string and
    /// needs parsing before arithmetic.
    /// </summary>
    public class Product : ModelObject, IProduct
    {

        public long? id { get; set; }
        public object parent_id { get; set; }
        public long? site_id { get; set; }
        public long? sport_id { get; set; }
        public object author_id { get; set; }
        public object vendor_user_id { get; set; }
        public string name { get; set; }
        public string metadata { get; set; }
        public string is_bundle { get; set; }
        public string price { get; set; }
        public object full_price { get; set; }
        public object max_purchases { get; set; }
        public object remaining_purchases { get; set; }
        public object created_at { get; set; }
        public string updated_at { get; set; }
        public object featured_at { get; set; }
        public LoginSite site { get; set; }
        public LoginSport sport { get; set; }
        public string slug { get; set; }
        public string slug_legacy { get; set; }
        public string description { get; set; }
        public string parsed_description { get; set; }
		public bool is_expired { get; set; }
    }

    public class UserMetaData
    {
        public UserMetaDataUser User { get; set; }
    }

    public class UserMetaDataUser
    {
        public List<string> email_subs { get; set; }
        public List<string> sports { get; set; }
    }

    /// <summary>
    /// product_id is a non-nullable long while the nested product may be null, and start and end
    /// are strings.
    /// </summary>
    public class UserProduct
    {
        public long? id { get; set; }
        public long product_id { get; set; }
        public object charge_id { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string access_id { get; set; }
        public object lapsed { get; set; }
        public Product product { get; set; }
        public object slug { get; set; }
        public object slug_legacy { get; set; }
    }

    /// <summary>
    /// One account record with its groups and user_products lists; most profile fields are object,
    /// so they take whatever value is assigned.
    /// </summary>
    public class UserData
    {
        public long id { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public object name { get; set; }
        public string metadata { get; set; }
        public object source_id { get; set; }
        public object birthdate { get; set; }
        public object auto_location_id { get; set; }
        public object user_location_id { get; set; }
        public object post_count { get; set; }
        public string created_at { get; set; }
        public object referrer { get; set; }
        public string last_login { get; set; }
        public string ip_address { get; set; }
        public object facebook_id { get; set; }
        public object has_picture { get; set; }
        public object undertitle { get; set; }
        public object biography { get; set; }
        public object scouting_report { get; set; }
        public object twitter_username { get; set; }
        public object notes { get; set; }
        public object has_headshot { get; set; }
        public object lastactivity { get; set; }
        public object access_chat { get; set; }
        public object rank_index { get; set; }
        public object last_email_synced_at { get; set; }
        public List<Group> groups { get; set; }
        public List<UserProduct> user_products { get; set; }
        public object slug { get; set; }
        public object slug_legacy { get; set; }
        public object blog { get; set; }
    }

    public class Data
    {
        public UserData results { get; set; }
    }

    /// <summary>
    /// Outermost wrapper: data.results holds one UserData, not a list.
    /// </summary>
    public class UserObject
    {
        public Data data { get; set; }
    }
}
