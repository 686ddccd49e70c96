/*
 * Connects to one panel at the address given as the first argument, or the loopback address when
 * there is none. It then writes two people and one door right, lists what the panel reports, opens
 * door 1 and disconnects. Exit code 1 means the connection failed; otherwise the result is 0, even
 * when the unlock fails.
 */
namespace ZKInBioExample
{
    using System;
    using System.Data;
    using ZKInBioConnector;

    /// <summary>
    /// Drives an InBio panel: sends two people, reads them back and opens door 1
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            String ip = args.Length > 0 ? args[0] : "127.0.0.1";
            ZKInBioConnector connector = new ZKInBioConnector("1", "InBio", "Entrance", 0, ip, 4370, true, 1, "", false, false, true, false, new PushServer.PushServer(),
                false, -1, false, false, false, 0, false, 0, 0, 0, false, false, 0, false);
            // The handler is attached before connecting, so an error event raised during the
            // connection attempt is printed too.
            connector.OnErrorConnectingDevice += (sender, e) => Console.WriteLine("Error on " + e.Name + " (" + e.Ip + "): " + e.LastErrorString);

            if (!connector.ConnectEthernet())
            {
                Console.WriteLine("Could not connect to the panel at " + ip);
                return 1;
            }

            connector.SetUserInfo(1001, "Ana", "", 0, true, "5551001", "", "");
            connector.SetUserInfo(1002, "Rui", "", 0, true, "5551002", "", "");
            // SetUserAuthorize takes the person's id as text, although SetUserInfo took 1001 as an
            // int.
            connector.SetUserAuthorize("1001", "1", 1);
            connector.SendInbioInformation();

            foreach (DataRow person in connector.GetAllUserInfo().Rows)
            {
                Console.WriteLine("Person " + person["enrollNumber"]);
            }
            foreach (DataRow person in connector.GetAllUserInfoInbioDoors(false, 1).Rows)
            {
                Console.WriteLine("Door 1 rights: person " + person["enrollNumber"]);
            }

            Console.WriteLine("Open door 1: " + (connector.UnlockDoor(5, 1) ? "done" : "failed"));
            connector.Disconnect();
            return 0;
        }
    }
}
