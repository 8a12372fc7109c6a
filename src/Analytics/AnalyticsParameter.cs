/// <summary>
/// A name with an untyped value; FirebaseAnalyticsImpl converts the value by its runtime type.
/// </summary>
public class AnalyticsParameter
{
    public string name;
    public object value;

    public AnalyticsParameter(string name, object value)
    {
        this.name = name;
        this.value = value;
    }
}
