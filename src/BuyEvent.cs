/*
 * Collects a product name, scene name and level through setters, then sends them together as one
 * Firebase Analytics purchase event when SendEvent is called.
 */
using Firebase.Analytics;
using UnityEngine;

public class BuyEvent
{
    int currentLevel;
    string product = "no_product";
    string scene = "no_scene";

    public void SetLevel(int l)
    {
        currentLevel = l;
    }
    public void SetScene(string scene)
    {
        this.scene = scene;
    }
    public void SetProduct(string product)
    {
        this.product = product;
    }
    public void SendEvent()
    {
        // Any field whose setter was never called is sent with its default value.
        FirebaseAnalytics.LogEvent("Compras",
            new Parameter("Producto", product),
            new Parameter("Scene", scene),
            new Parameter("Current_Level", currentLevel));
    }
}
