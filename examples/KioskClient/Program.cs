// A kiosk's part against the running service: logs in, prints each event it receives as one line,
// and turns the lines typed on stdin into the service's calls.
// Usage: mono KioskClient.exe <host | supertcp://host:port/bin> <station>
using System;
using System.IO;
using System.Linq;
using RemObjects.SDK;
using RemObjects.SDK.Types;
using Unattended;

/// <summary>
/// Runs the console loop in Main and is also the object registered with the channel for the
/// service's events. Each event method prints one line: the event's name followed by its values in
/// quotes.
/// </summary>
class KioskClient : IKioskEventSink
{
    static void Main(string[] args)
    {
        Uri uri = args[0].Contains("://") ? new Uri(args[0]) : new Uri("supertcp://" + args[0] + ":8185/bin");
        SuperTcpClientChannel channel = new SuperTcpClientChannel(uri);
        // Registered before Login, so a handler is already in place for events that follow the
        // login.
        channel.RegisterEventHandler(new KioskClient(), typeof(IKioskEventSink));
        IKioskService kiosk = CoKioskService.Create(new BinMessage(), channel);
        Console.WriteLine("Login " + kiosk.Login(args[1]));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splits at the first space only, so the rest keeps its own spaces: "keys a b" gives
            // "keys" and "a b". An empty line gives a single empty word, which falls through to
            // the help text.
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1] : string.Empty;
            // A failing call or a missing signature file prints one Error line, and the loop goes
            // on with the next line.
            try
            {
                switch (words[0])
                {
                    case "step": kiosk.CompleteStep(rest); break;
                    case "confirm": kiosk.Confirmed(); break;
                    case "reset": kiosk.Reset(); break;
                    case "keys": kiosk.SendKeys(rest); break;
                    case "stations": Console.WriteLine("Stations " + string.Join(", ", kiosk.GetStationList())); break;
                    case "ping": Console.WriteLine("Ping " + kiosk.Ping()); break;
                    case "sign": kiosk.SaveSignature(new Binary(File.ReadAllBytes(rest))); break;
                    case "card":
                        // The two added spaces guarantee at least three parts. "A" gives "A", "",
                        // "", and an empty rest gives three empty tracks. Parts after the third
                        // are dropped, so a track cannot contain a space.
                        string[] tracks = (rest + "  ").Split(' ');
                        kiosk.ProcessCreditCard(tracks[0], tracks[1], tracks[2]);
                        break;
                    case "logout": kiosk.LogOut(); break;
                    default: Console.WriteLine("Commands: step <entry>, confirm, reset, keys <text>, stations, ping, sign <png file>, card <t1> <t2> <t3>, logout"); break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error " + ex.Message);
            }
        }
        // Reached when stdin ends.
        channel.Dispose();
    }

    /// <summary>
    /// Lists ListItems as caption=value, and a null array as an empty string.
    /// </summary>
    static string Items(ListItem[] items) { return items == null ? "" : string.Join(", ", items.Select(i => i.Caption + "=" + i.Value)); }

    /// <summary>
    /// The reverse of the ListItem form: MenuItems print as value=caption.
    /// </summary>
    static string Items(MenuItem[] items) { return items == null ? "" : string.Join(", ", items.Select(i => i.Value + "=" + i.Caption)); }

    public void OnStationReset() { Console.WriteLine("OnStationReset"); }
    public void OnStringPrompt(string Caption, string DefaultValue) { Console.WriteLine("OnStringPrompt \"{0}\" \"{1}\"", Caption, DefaultValue); }
    public void OnNumberPrompt(string Caption, string DefaultValue) { Console.WriteLine("OnNumberPrompt \"{0}\" \"{1}\"", Caption, DefaultValue); }
    public void OnGallery(string Caption, GalleryItem[] Items) { Console.WriteLine("OnGallery \"{0}\" {1}", Caption, string.Join(", ", (Items ?? new GalleryItem[0]).Select(i => i.Value + "=" + i.Caption))); }
    public void OnMessageDialog(string Caption, string Text, MenuItem[] Buttons) { Console.WriteLine("OnMessageDialog \"{0}\" \"{1}\" [{2}]", Caption, Text, Items(Buttons)); }
    public void OnIdle(string Caption) { Console.WriteLine("OnIdle \"{0}\"", Caption); }
    /// <summary>
    /// The parameter Items hides the method of the same name, so the method is reached through the
    /// class name; OnMenu and OnList do the same.
    /// </summary>
    public void OnConfirm(string Caption, ListItem[] Items) { Console.WriteLine("OnConfirm \"{0}\" {1}", Caption, KioskClient.Items(Items)); }
    public void OnSignature(string Caption) { Console.WriteLine("OnSignature \"{0}\"", Caption); }
    public void OnWeightChange(string Weight) { Console.WriteLine("OnWeightChange \"{0}\"", Weight); }
    public void OnMenu(MenuItem[] Items) { Console.WriteLine("OnMenu \"{0}\"", KioskClient.Items(Items)); }
    public void OnList(string Caption, ListItem[] Items) { Console.WriteLine("OnList \"{0}\" {1}", Caption, KioskClient.Items(Items)); }
    public void OnKeys(string Keys) { Console.WriteLine("OnKeys \"{0}\"", Keys); }
}
