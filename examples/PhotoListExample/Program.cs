/*
 * Only the first argument chooses the mode, so --duplicates in any other place still opens
 * ListFileMerger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Photo_List_Manager;

// No arguments: shows ListFileMerger. "--duplicates [--advanced] photo...": shows DuplicateRemover
// on the photos and prints what it returns.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        if (args.Length == 0 || args[0] != "--duplicates")
        {
            Application.Run(new ListFileMerger());
            return;
        }
        DuplicateRemover remover = new DuplicateRemover();
        remover.Advanced = args.Contains("--advanced");
        // Skip(1) drops --duplicates and the filter drops each --advanced, so every other argument
        // becomes a photo in the given order.
        remover.PhotoList = args.Skip(1).Where(a => a != "--advanced").ToList();
        DialogResult result = remover.ShowDialog();
        Console.WriteLine("DialogResult: " + result);
        Console.WriteLine("Count: " + remover.Count);
        foreach (string photo in remover.DuplicateList) Console.WriteLine("Duplicate: " + photo);
    }
}
