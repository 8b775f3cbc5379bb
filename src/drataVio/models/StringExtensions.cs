namespace drataVio.models
{
    public static class StringExtensions
    {
        /// <summary>
        /// Rich text colour tag, e.g. "5".Color("#878787") gives "&lt;color=#878787&gt;5&lt;/color&gt;".
        /// </summary>
        public static string Color(this string text, string htmlColor)
        {
            return "<color=" + htmlColor + ">" + text + "</color>";
        }

        /// <summary>
        /// True when the text has min to max characters, both included.
        /// </summary>
        public static bool CheckLength(this string text, int min, int max)
        {
            return text.Length >= min && text.Length <= max;
        }
    }
}
