namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Cross-platform free basic notification icons
    /// </summary>
    public enum NotificationIcon 
    {
        /// <summary>
        /// Stored by position; add new icons at the end.
        /// </summary>
        Bell, Clock, Event, Heart, Message, Star, Cat
    }
}
