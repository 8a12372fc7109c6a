/*
 * Turns each AnalyticsParameter into a Firebase Parameter and passes events and user properties on
 * to FirebaseAnalytics.
 */
using System.Collections.Generic;
using Firebase.Analytics;

public class FirebaseAnalyticsImpl : BaseAnalyticsImpl
{
    public override void LogEvent(string eventName, List<AnalyticsParameter> parameters)
    {
        var firebaseParameters = new List<Parameter>();

        // A null parameter list still logs the event, with an empty parameter array.
        if (parameters != null)
        {
            foreach (var parameter in parameters)
            {
                firebaseParameters.Add(ToParameter(parameter));
            }
        }

        FirebaseAnalytics.LogEvent(eventName, firebaseParameters.ToArray());
    }

    public override void LogUserData(string propertyName, object value)
    {
        // A null value is passed on as null, anything else as its ToString text.
        FirebaseAnalytics.SetUserProperty(propertyName, value == null ? null : value.ToString());
    }

    /// <summary>
    /// Whole numbers and flags go as long, fractions as double, anything else as its text.
    /// </summary>
    private Parameter ToParameter(AnalyticsParameter parameter)
    {
        // Traced: 3 gives 3L, true gives 1L, 2.5f gives 2.5 as double, an enum gives its name, and
        // null gives "".
        if (parameter.value is int || parameter.value is long)
            return new Parameter(parameter.name, System.Convert.ToInt64(parameter.value));
        if (parameter.value is bool)
            return new Parameter(parameter.name, (bool)parameter.value ? 1L : 0L);
        if (parameter.value is float || parameter.value is double)
            return new Parameter(parameter.name, System.Convert.ToDouble(parameter.value));
        return new Parameter(parameter.name, parameter.value == null ? "" : parameter.value.ToString());
    }
}
