// Stand-in for the missing parts of the analytics plugin (AppMetrica, IYandexAppMetrica, BaseYandexAppMetrica,
// YandexAppMetricaConfig, YandexAppMetricaUserProfileUpdate, YandexAppMetricaRequestDeviceIDError). No data
// leaves this machine: AppMetrica.Instance is src's YandexAppMetricaDummy, printing each reported event.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, Dictionary<string, object> parameters);
}

public abstract class BaseYandexAppMetrica : IYandexAppMetrica
{
    public abstract void ActivateWithConfiguration(YandexAppMetricaConfig config);
    public abstract void ResumeSession();
    public abstract void PauseSession();
    public abstract void ReportEvent(string message);
    public abstract void ReportEvent(string message, Dictionary<string, object> parameters);
    public abstract void ReportError(string condition, string stackTrace);
    public abstract void SetLocationTracking(bool enabled);
    public abstract void SetLocation(YandexAppMetricaConfig.Coordinates? coordinates);
    public abstract string LibraryVersion { get; }
    public abstract int LibraryApiLevel { get; }
    public abstract void SetUserProfileID(string userProfileID);
    public abstract void ReportUserProfile(YandexAppMetricaUserProfile userProfile);
    public abstract void ReportRevenue(YandexAppMetricaRevenue revenue);
    public abstract void SetStatisticsSending(bool enabled);
    public abstract void SendEventsBuffer();
    public abstract void RequestAppMetricaDeviceID(Action<string, YandexAppMetricaRequestDeviceIDError?> action);
}

public struct YandexAppMetricaConfig
{
    public struct Coordinates { }
}

public enum YandexAppMetricaRequestDeviceIDError { UNKNOWN }

public class YandexAppMetricaUserProfileUpdate
{
    public YandexAppMetricaUserProfileUpdate(string attributeName, string methodName, string key, object[] args)
    {
        AttributeName = attributeName;
        MethodName = methodName;
        Key = key;
        Args = args;
    }

    public string AttributeName { get; }
    public string MethodName { get; }
    public string Key { get; }
    public object[] Args { get; }
}

public static class AppMetrica
{
    sealed class PrintingAppMetrica : YandexAppMetricaDummy
    {
        public override void ReportEvent(string message, Dictionary<string, object> parameters)
        {
            // Events only go to the log here; the real plugin sends them to the analytics service.
            Debug.Log("analytics event " + message + " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}");
        }
    }

    public static IYandexAppMetrica Instance { get; } = new PrintingAppMetrica();
}
