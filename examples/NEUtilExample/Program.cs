using System;
using System.IO;
using RENMETO.NE.Util;

// Builds a server map with an admin, its license server and an output server, then catalogs a
// setups folder into NESUpdates.xml, all in a new folder under the temp folder.
class Program
{
    static NECServerMapManager.serverInfo Server(string name, string path, string type)
    {
        NECServerMapManager.serverInfo s = new NECServerMapManager.serverInfo();
        s.name = name;
        s.path = path;
        s.type = type;
        s.protocol = "HTTP";
        s.user = "";
        s.password = "";
        return s;
    }

    static void Main()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ne-example-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);

        NECServerMapManager map = new NECServerMapManager();
        map.SetServerMapFile(Path.Combine(folder, "PRINOLORServerMap.xml"));
        map.AddServer(Server("Main", "http://localhost:8731/KCSNEAdminService/NEServerService.svc", map.TypeAdmin()));
        map.AddServer(Server("Main License", "http://localhost:8731/LicenseService/LicService.svc", map.TypeLicense()));
        map.AddServer(Server("Output", "http://localhost:8731/KCSNEOutputService/NEServerService.svc", map.TypeOutput()));
        Console.WriteLine("Server map: {0} servers, {1} output, license server '{2}'",
            map.GetServers().Count, map.GetOutputServersCount(), map.GetLicenseServer().name);
        Console.WriteLine(File.ReadAllText(Path.Combine(folder, "PRINOLORServerMap.xml")));

        // The catalog splits paths at backslashes, as on Windows; on Linux a backslash is a plain
        // file name character, so each name below the setups folder starts with one.
        string setups = Path.Combine(folder, "setups");
        string jobSetups = Directory.CreateDirectory(Path.Combine(setups, "\\JobSetups")).FullName;
        File.WriteAllText(Path.Combine(jobSetups, "\\Invoices#2.zip"), "");
        NESUpdatesManager updates = new NESUpdatesManager();
        updates.ProcessUpdates(setups, folder);
        Console.WriteLine(File.ReadAllText(folder + "\\" + updates.GetUpdateFilename()));
    }
}
