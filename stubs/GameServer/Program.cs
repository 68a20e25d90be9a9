// Runs the game-server stand-in (see Server.cs) by hand:
//   GameServer <port> [username:password:secpassword[:charname]]...
// then type "buy <charname> <slot> <buyer>" to report a purchase from that character's stall.
namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length == 0 || !int.TryParse(args[0], out int port))
            {
                Console.WriteLine("usage: GameServer <port> [username:password:secpassword[:charname]]...");
                return;
            }

            Server server = new Server(port);
            foreach (string arg in args.Skip(1))
            {
                string[] parts = arg.Split(':');
                server.AddAccount(parts[0], parts[1], parts[2], parts.Skip(3).ToArray());
            }
            server.Start();
            Console.WriteLine($"Game server stand-in listening on 127.0.0.1:{server.Port}");

            // Purchases come only from these typed buy commands, where in the game another player
            // buying from the stall would cause them.
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 4 && words[0] == "buy" && int.TryParse(words[2], out int slot))
                    Console.WriteLine(server.ReportPurchase(words[1], slot, words[3]).Result ? "purchase reported" : $"{words[1]} is not spawned");
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
