/*
 * Serializable record of receipt data, signature and transaction id, all freely settable.
 */
using System;

[Serializable]
public struct YandexAppMetricaReceipt
{
    public String Data { get; set; }
    public String Signature { get; set; }

    public String TransactionID { get; set; }
}
