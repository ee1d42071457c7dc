/*
 * Sets the static KcEdition first, then prints the edition name and the root folders KcEnv derives
 * for it. It then writes a three-line script to the temp folder, loads it with KcScriptReader and
 * reads one string key and one integer pair from its Scanner section.
 */
using System;
using System.IO;
using RENMETO.Util;

// Resolves a few KcEnv folders for the working folder, then reads a script file.
class Program
{
    static void Main()
    {
        // Set before any path is read, because the workstation root includes the edition's folder
        // name.
        KcEnv.KcEdition = KcEdition.edition_pro_scan;
        Console.WriteLine("Edition:          {0}", KcEnv.EditionName);
        Console.WriteLine("System root:      {0}", KcEnv.SystemRootPath);
        Console.WriteLine("My documents:     {0}", KcEnv.MyDocumentsRootPath);
        Console.WriteLine("Workstation root: {0}", KcEnv.WorkstationRootPath);
        Console.WriteLine("Job setups:       {0}", KcEnv.JobSetupRootPath);

        string file = Path.Combine(Path.GetTempPath(), "example-script.info");
        File.WriteAllText(file, "[Scanner]\nName = Front Scanner\nResolution = 300,300\n");
        KcScriptReader script = new KcScriptReader();
        script.Load(file);
        string name = string.Empty;
        int x = 0, y = 0;
        script.GetKeyValue("Name", "Scanner", ref name);
        // R_int2 splits "300,300" at the comma and parses each half into x and y.
        script.R_int2("Resolution", ref x, ref y, "Scanner");
        Console.WriteLine("Script:           {0} at {1}x{2} dpi", name, x, y);
    }
}
