/*
 * Collects profile updates in the order applied; Apply and ApplyFromArray append and return the
 * same profile so calls can be chained.
 */
using System.Collections.Generic;

public class YandexAppMetricaUserProfile
{
    public List<YandexAppMetricaUserProfileUpdate> GetUserProfileUpdates()
    {
        // Returns a copy, so callers cannot change the stored updates.
        return new List<YandexAppMetricaUserProfileUpdate>(Updates);
    }

    public YandexAppMetricaUserProfile Apply(YandexAppMetricaUserProfileUpdate update)
    {
        Updates.Add(update);
        return this;
    }

    public YandexAppMetricaUserProfile ApplyFromArray(List<YandexAppMetricaUserProfileUpdate> updates)
    {
        Updates.AddRange(updates);
        return this;
    }

    private readonly List<YandexAppMetricaUserProfileUpdate> Updates = new List<YandexAppMetricaUserProfileUpdate>();
}
