// Plays the Unity host's part and no more: picks the platform (Android, or the editor with
// --editor), takes SuperSDK.Instance as a game script would and makes one call per line of input.
using System;
using BrireVio;
using UnityEngine;

// Only an exact "--editor" first argument picks the editor platform. Any other argument, or none,
// leaves Android, and that is the case where the SDK calls reach ADManager instead of only logging
// "Invoke" lines.
Application.platform = args.Length > 0 && args[0] == "--editor" ? RuntimePlatform.LinuxEditor : RuntimePlatform.Android;
var sdk = SuperSDK.Instance;
string line;
// ReadLine returns null at end of input, such as the end of a piped file, and that ends the loop
// and the program.
while ((line = Console.ReadLine()) != null)
{
    // The line is split at the first space only. "ShowToast Hello world" gives the command
    // "ShowToast" and the argument "Hello world". A line with no space leaves arg empty.
    var words = line.Split(' ', 2);
    var arg = words.Length > 1 ? words[1] : "";
    switch (words[0])
    {
        case "Init":
            // Each callback only prints, so the game's reaction shows on the console next to
            // whatever the SDK itself logs.
            sdk.Init((adStrategy, supportMoreGames) => Console.WriteLine(
                         "Game: init success, adStrategy=" + adStrategy + ", supportMoreGames=" + supportMoreGames),
                     errorMsg => Console.WriteLine("Game: init fail, " + errorMsg));
            break;
        case "ShowToast":
            sdk.ShowToast(arg);
            break;
        // Because of the when guard, "Pay" with a missing or non-numeric argument skips this case
        // and reaches default, which prints "Unknown: Pay x".
        case "Pay" when int.TryParse(arg, out var payIndex):
            sdk.Pay(payIndex, paidIndex => Console.WriteLine("Game: paid payIndex=" + paidIndex),
                    errorMsg => Console.WriteLine("Game: pay fail, " + errorMsg));
            break;
        case "OrderQuery":
            sdk.OrderQuery(lostPayIndex => Console.WriteLine("Game: lost payIndex=" + lostPayIndex));
            break;
        case "ShowVideo":
            sdk.ShowVideo(() => Console.WriteLine("Game: reward granted"),
                          () => Console.WriteLine("Game: reward failed"));
            break;
        case "ShowInterstitial":
            sdk.ShowInterstitial();
            break;
        case "ShowBanner":
            sdk.ShowBanner();
            break;
        case "MoreGames":
            sdk.MoreGames();
            break;
        case "PrivacyPolicy":
            sdk.PrivacyPolicy();
            break;
        case "Exit":
            sdk.Exit();
            break;
        default:
            Console.WriteLine("Unknown: " + line);
            break;
    }
}
