namespace SharedQB
{
    public static class ImageUtils
    {
        /// <summary>the headshot image of a player of a sport.</summary>
        public static string createHeadshotUrlString(string xmlId, string sportHashtagLower)
        {
            return "https://images.example/headshots/" + sportHashtagLower + "/" + xmlId + ".png";
        }
    }
}
