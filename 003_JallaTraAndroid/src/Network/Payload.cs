namespace JallaTra.Android.Network
{
    /// <summary>
    /// the sign-up request's user: RegisterFragment fills the groups object it finds ready.
    /// </summary>
    public class Payload
    {
        public string username { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string password_repeat { get; set; }
        public int source_id { get; set; }
        public Groups groups { get; } = new Groups();
    }

    public class Groups
    {
        public string add { get; set; }
    }

    public class BigPayload
    {
        public Payload payload { get; set; }
        public string key { get; set; }
    }
}
