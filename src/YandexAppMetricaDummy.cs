/*
 * Overrides each shown member of the metrics base class with an empty body, so calls through it
 * record and send nothing. The version reads null, the API level reads 0, and the device-id
 * callback is never invoked.
 */
using System;
using System.Collections.Generic;

public class YandexAppMetricaDummy : BaseYandexAppMetrica
{
    public override void ActivateWithConfiguration(YandexAppMetricaConfig config) {}

    public override void ResumeSession() {}

    public override void PauseSession() {}

    public override void ReportEvent(string message) {}

    public override void ReportEvent(string message, Dictionary<string, object> parameters) {}

    public override void ReportError(string condition, string stackTrace) {}

    public override void SetLocationTracking(bool enabled) {}

    public override void SetLocation(YandexAppMetricaConfig.Coordinates? coordinates) {}

    public override string LibraryVersion
    {
        get { return null; }
    }
    
    public override int LibraryApiLevel
    {
        get { return 0; }
    }

    public override void SetUserProfileID(String userProfileID) {}

    public override void ReportUserProfile(YandexAppMetricaUserProfile userProfile) {}

    public override void ReportRevenue(YandexAppMetricaRevenue revenue) {}

    public override void SetStatisticsSending(Boolean enabled) {}

    public override void SendEventsBuffer() {}

    public override void RequestAppMetricaDeviceID(Action<String, YandexAppMetricaRequestDeviceIDError?> action) {}
}
