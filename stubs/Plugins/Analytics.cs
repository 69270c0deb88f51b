// Stand-in for the analytics plug-in (no network here): a hit is printed as one line and sent nowhere.
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static Analytics gua;

    void Awake()
    {
        gua = this;
    }

    public void sendEventHit(string category, string action, string label = null, int? value = null)
    {
        System.Console.WriteLine("Analytics: " + category + " | " + action + " | " + (label ?? "-") + " | "
            + (value.HasValue ? value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "-"));
    }
}
