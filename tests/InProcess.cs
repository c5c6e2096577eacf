using System.IO;
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[CollectionDefinition("in-process")]
public class InProcessCollection { }

/// <summary>
/// The game's own classes in this process, on a bare GameController that is never awakened.
/// </summary>
public static class InProcess
{
    public static GameController Controller(string data)
    {
        Application.persistentDataPath = data + Path.DirectorySeparatorChar;
        Engine.loading = true;
        GameObject go = new GameObject("GameController");
        GameController gc = go.AddComponent<GameController>();
        go.AddComponent<GMA>();
        gc.googleAnalytics = go.AddComponent<GoogleAnalyticsV4>();
        gc.global = new Global(SystemLanguage.English);
        GameController.instance = gc;
        return gc;
    }

    /// <summary>A data folder whose settings hold the premium pack, granted by the test's own purchase.</summary>
    public static string PremiumData()
    {
        lock (typeof(InProcess))
        {
            string data = GameRun.NewDataFolder();
            GameController gc = Controller(data);
            gc.gameObject.AddComponent<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product("PremiumPack", "premuim_pack")));
            return data;
        }
    }

    public static string Settings(string data)
    {
        return Global.EncDec(File.ReadAllText(Path.Combine(data, "s.ser")), 33, false);
    }
}
