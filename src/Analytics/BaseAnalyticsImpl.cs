using System.Collections.Generic;

/// <summary>
/// One analytics service; AnalyticsManager sends every event and user property to each.
/// </summary>
public abstract class BaseAnalyticsImpl
{
    public abstract void LogEvent(string eventName, List<AnalyticsParameter> parameters);

    public abstract void LogUserData(string propertyName, object value);
}
