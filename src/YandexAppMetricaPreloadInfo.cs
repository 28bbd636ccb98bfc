/*
 * Holds a tracking id and an empty string dictionary, both set only by the constructor; a
 * default-constructed value leaves AdditionalInfo null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct YandexAppMetricaPreloadInfo
{
    public string TrackingId { get; private set; }
    public Dictionary<string, string> AdditionalInfo { get; private set; }

    public YandexAppMetricaPreloadInfo(String trackingId)
    {
        TrackingId = trackingId;
        AdditionalInfo = new Dictionary<string, string>();
    }
}
