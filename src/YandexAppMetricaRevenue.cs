/*
 * Revenue record whose price and currency are fixed by the constructor, while quantity, product
 * id, receipt and payload start null and may be set afterward.
 */
using System;

[Serializable]
public struct YandexAppMetricaRevenue
{
    public Double Price { get; private set; }   
    public int? Quantity { get; set; }
    public String Currency { get; private set; }
    
    public String ProductID { get; set; }
    public YandexAppMetricaReceipt? Receipt { get; set; }
    public String Payload { get; set; }

    public YandexAppMetricaRevenue(Double price, String currency)
    {
        Price = price;
        Quantity = null;
        Currency = currency;
        
        ProductID = null;
        Receipt = null;
        Payload = null;
    }
}
