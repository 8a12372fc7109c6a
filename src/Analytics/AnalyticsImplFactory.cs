/*
 * Returns a new list holding one Firebase implementation.
 */
using System.Collections.Generic;

public class AnalyticsImplFactory
{
    public List<BaseAnalyticsImpl> GetImpls()
    {
        return new List<BaseAnalyticsImpl> { new FirebaseAnalyticsImpl() };
    }
}
