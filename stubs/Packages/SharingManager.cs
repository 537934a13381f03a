// Stand-in for the native share-sheet plug-in: prints the title and the texts that the phone's share sheet
// would be handed.
using System;

public static class SharingManager
{
    public static void ShareText(string title, string text, string extraText) =>
        Console.WriteLine("SharingManager.ShareText: " + title + "\n" + text + "\n" + extraText);
}
