// The phone stand-in's command line: starts the app and reads what the user does from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZXing;

namespace PhoneStandIn
{
    static class Program
    {
        const string Help =
@"Commands (N is a number on the screen, or a label in quotes, e.g. ""Tenant ID""):
  type N TEXT     type TEXT into a field and press Done
  tap N           tap a button, an image, a check box or a list row
  pick N ITEM     pick an item (its text or number) in a picker or combo box
  scan CODE [F]   the camera reads CODE on a scanner page (F: a ZXing format, EAN_13 by default)
  answer BUTTON   answer the alert with one of its buttons
  back            the hardware back button
  radio off|on    switch the phone's network off or on
  screen          show the screen again
  quit            switch the phone off";

        static int Main(string[] args)
        {
            var settings = new PhoneSettings { DataFolder = Path.Combine(Directory.GetCurrentDirectory(), "phone-data") };
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": settings.ServerUrl = args[i + 1]; break;
                    case "--data": settings.DataFolder = Path.GetFullPath(args[i + 1]); break;
                    case "--device": settings.DeviceId = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            if (settings.ServerUrl == null)
            {
                Console.Error.WriteLine("usage: Phone --server URL [--data FOLDER] [--device ID]");
                return 2;
            }

            using (Phone phone = Phone.Start(settings))
            {
                var screen = new Display(phone);
                Console.WriteLine("Phone on (device " + settings.DeviceId + ", data in " + settings.DataFolder + "). Type  help  for the commands.");
                // While the user reads, the screen is drawn again whenever the app changes it.
                using (new System.Threading.Timer(_ => screen.Show(false), null, 500, 500))
                {
                    while (true)
                    {
                        phone.Settle();
                        if (!screen.Show(true))
                            return 0;
                        string command = Console.ReadLine();
                        screen.Busy = true;
                        if (command == null || command.Trim() == "quit")
                            return 0;
                        try
                        {
                            Run(phone, command.Trim());
                        }
                        catch (PhoneException e)
                        {
                            Console.WriteLine("! " + e.Message);
                        }
                    }
                }
            }
        }

        /// <summary>Prints the device's new lines and the screen, then the prompt.</summary>
        sealed class Display
        {
            readonly Phone phone;
            int shownLog;
            string shown;

            public Display(Phone phone) => this.phone = phone;

            public bool Busy { get; set; } = true;

            /// <summary>Shows the screen (always, or only when it changed while the user reads); false once the app closed.</summary>
            public bool Show(bool always)
            {
                lock (this)
                {
                    if (!always && Busy || phone.Closed && !always)
                        return true;
                    IReadOnlyList<string> log = phone.Log;
                    string text = phone.Closed ? null : phone.Read().Text;
                    if (!always && text == shown && log.Count == shownLog)
                        return true;
                    if (!always)
                        Console.WriteLine();
                    foreach (string line in log.Skip(shownLog))
                        Console.WriteLine(line);
                    shownLog = log.Count;
                    if (phone.Closed)
                        return false;
                    Console.WriteLine(shown = text);
                    Console.Write("> ");
                    Busy = false;
                    return true;
                }
            }
        }

        static void Run(Phone phone, string command)
        {
            string verb = Word(ref command);
            switch (verb)
            {
                case "": case "screen": return;
                case "help": Console.WriteLine(Help); return;
                case "type": phone.Type(Word(ref command), command); return;
                case "tap": phone.Tap(Word(ref command)); return;
                case "pick": phone.Pick(Word(ref command), command); return;
                case "answer": phone.Answer(command); return;
                case "back": phone.Back(); return;
                case "radio": phone.Radio(command != "off"); return;
                case "scan":
                    string code = Word(ref command);
                    phone.Scan(code, command.Length > 0 ? Enum.Parse<BarcodeFormat>(command, true) : BarcodeFormat.EAN_13);
                    return;
                default: throw new PhoneException("unknown command " + verb + "; type  help");
            }
        }

        /// <summary>Takes the first word, or a quoted label, off the command.</summary>
        static string Word(ref string command)
        {
            command = command.TrimStart();
            string word;
            if (command.StartsWith("\""))
            {
                int end = command.IndexOf('"', 1);
                if (end < 0) end = command.Length;
                word = command.Substring(1, end - 1);
                command = end + 1 < command.Length ? command.Substring(end + 1) : "";
            }
            else
            {
                int space = command.IndexOf(' ');
                word = space < 0 ? command : command.Substring(0, space);
                command = space < 0 ? "" : command.Substring(space + 1);
            }
            command = command.Trim();
            return word;
        }
    }
}
