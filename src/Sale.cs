/*
 * Copies one sale's fields out of a JSON object, one key per field.
 */
using Boomlagoon.JSON;

public class Sale
{
    public int id;
    public string sku = string.Empty;
    public string name = string.Empty;
    public string description = string.Empty;
    public string marketText = string.Empty;
    public string imageAssetName = string.Empty;
    public float cost;
    public int coinCost;
    public int quantity;
    public int start;
    public int end;

    public Sale(JSONObject map)
    {
        // Numbers arrive as doubles and each int cast truncates toward zero, so a coin_cost of
        // 9.99 becomes 9, while cost keeps its fraction as a float.
        id = (int)map["id"].Number;
        sku = map["sku"].Str;
        name = map["name"].Str;
        description = map["description"].Str;
        marketText = map["market_text"].Str;
        imageAssetName = map["image_asset_name"].Str;
        cost = (float)map["cost"].Number;
        coinCost = (int)map["coin_cost"].Number;
        quantity = (int)map["quantity"].Number;
        start = (int)map["start"].Number;
        end = (int)map["end"].Number;
    }
}
