using System;
using System.Windows.Forms;
using FolderEX;

// Shows FolderBrowserDialogEX (with an optional SelectedPath from the command line) and prints
// what it returns.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        FolderBrowserDialogEX dialog = new FolderBrowserDialogEX();
        dialog.Description = "Choose a folder";
        if (args.Length > 0) dialog.SelectedPath = args[0];
        DialogResult result = dialog.ShowDialog();
        Console.WriteLine("DialogResult: " + result);
        Console.WriteLine("SelectedPath: " + dialog.SelectedPath);
        Console.WriteLine("RootFolder: " + dialog.RootFolder);
        Console.WriteLine("IncludeFolders: " + dialog.IncludeFolders);
    }
}
