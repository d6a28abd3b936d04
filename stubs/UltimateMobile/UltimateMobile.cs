// Stand-in for the Ultimate Mobile plugin: game services, billing and sharing. There is no account,
// store or share sheet here: services sign in a local player and keep each board's best score, billing
// connects and answers every purchase unpaid, and sharing prints what would be shared.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UM_ConnectionState { DISCONNECTED, CONNECTED }

public class UM_GameServiceManager
{
    static UM_GameServiceManager current;
    readonly Dictionary<string, long> boards = new Dictionary<string, long>();

    public static UM_GameServiceManager instance => current ??= new UM_GameServiceManager();
    public UM_ConnectionState ConnectionSate { get; private set; }

    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTED;
        Console.WriteLine("Game services: signed in");
    }

    public void SubmitScore(string board, long score)
    {
        boards[board] = Math.Max(score, boards.GetValueOrDefault(board));
        Console.WriteLine("Game services: score " + score + " submitted to " + board);
    }

    public void ShowLeaderBoardUI(string board) => Console.WriteLine("Game services board " + board + ": best " + boards.GetValueOrDefault(board));
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
}

public class UM_InAppPurchaseManager
{
    static UM_InAppPurchaseManager current;

    public static UM_InAppPurchaseManager instance => current ??= new UM_InAppPurchaseManager();
    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;
    public bool IsConnected { get; private set; }

    public void Connect()
    {
        IsConnected = true;
        OnBillingConnectFinishedAction?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
    }

    public void Purchase(string productId)
    {
        Console.WriteLine("Billing: " + productId + " not paid");
        OnPurchaseFlowFinishedAction?.Invoke(new UM_PurchaseResult());
    }
}

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message, Texture2D texture) =>
        Console.WriteLine("Share: " + caption + " |" + message + "| picture " + texture.width + "x" + texture.height);
}
