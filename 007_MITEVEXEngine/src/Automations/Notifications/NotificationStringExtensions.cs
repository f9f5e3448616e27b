namespace MITEVEX.Engine.Automations.Notifications
{
    internal static class NotificationStringExtensions
    {
        /// <summary>
        /// Replaces each parameter key (such as "[@ConditionName]") in the text with its value.
        /// </summary>
        public static string ReplaceValues(this string text, Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> value in values)
            {
                text = text.Replace(value.Key, value.Value?.ToString());
            }
            return text;
        }
    }
}
