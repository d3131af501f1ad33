// The start: registers the scenes, points the server address and the data folder at the
// settings from the environment, boots the scene its argument names ("Loading" unless given) and
// runs the frame loop in real time while it reads typed commands:
//   call Component.Method [argument]   a UI element's persistent call
//   click NAME                         tap a button, toggle, board object or GUI button label
//   type NAME TEXT                     type into an InputField
//   key escape|r | mouse               the back key or R | a screen tap
//   wait SECONDS                       pause between commands
//   pause | resume                     the app goes to the background and back
//   network on | network off           the device's connection
//   show                               the texts on screen, the open panels and, on MAIN, the
//                                      tokens' places and the shells of the last throw; in
//                                      SmallScripts the angles, the coins, the shell sprites and
//                                      the Facebook menus' status and last response
//   quit
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class Program
{
    // The names of the panels and dialogs that show lists while they are open.
    static readonly Regex panels = new Regex(@"^(?!.*(rect|ParentPanel|prefab|\.)).*(panel|dialog|canvas|loading$|internet)", RegexOptions.IgnoreCase);

    public static void Main(string[] args)
    {
        Scenes.ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? Scenes.ServerUrl;
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Application.persistentDataPath;
        Scenes.Register();
        Engine.Boot(args.Length > 0 ? args[0] : "Loading");

        bool stop = false;
        Thread input = new Thread(() =>
        {
            string line;
            while (!stop && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "wait")
                {
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
                    continue;
                }
                if (words[0] == "quit") break;
                Engine.Post(() => Run(words));
            }
            Engine.Post(() => { Engine.Quit(); stop = true; });
        });
        input.IsBackground = true;
        input.Start();
        Engine.RunRealtime(() => stop || Application.quitRequested);
    }

    static void Run(string[] words)
    {
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "call":
                string[] target = arg.Split('.');
                Engine.Call(target[0], target[1], words.Length > 2 ? words[2] : null);
                break;
            case "click":
                string name = words.Length > 2 ? arg + " " + words[2] : arg;
                if (Engine.Find(name) == null && FacebookMenus().Count == 0) Console.WriteLine("nothing named " + name);
                Engine.Click(name);
                break;
            case "type":
                Engine.TypeInto(arg, words.Length > 2 ? words[2] : "");
                break;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "mouse":
                Engine.PressMouse();
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "network":
                NetworkConnectivity.SetConnected(arg == "on");
                break;
            case "show":
                Console.WriteLine("-- scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " --");
                foreach (string text in Engine.ScreenTexts()) Console.WriteLine(text);
                Console.WriteLine("open: " + string.Join(", ", Engine.FindAll<Transform>()
                    .Where(t => t.gameObject.activeInHierarchy && panels.IsMatch(t.name)).Select(t => t.name)));
                UIManager ui = Engine.FindComponent<UIManager>();
                AIUtilities ai = Engine.FindComponent<AIUtilities>();
                if (ai != null)
                {
                    Console.WriteLine("spinner: " + Engine.FindComponent<Rotation>().transform.localRotation.eulerAngles.z.ToString("0")
                        + " image: " + ai._imageToAnimate.rectTransform.localRotation.eulerAngles.z.ToString("0")
                        + " coins: " + Engine.FindComponent<CoinAnim>().parentRect.childCount);
                    Console.WriteLine("shells: " + string.Join(" ", ai._spriteHolder.Select(h => h.sprite == null ? "-" : h.sprite.name)));
                    foreach (MonoBehaviour menu in FacebookMenus())
                    {
                        Console.WriteLine(menu.GetType().Name + ": " + Property(menu, "Status") + " | " + Property(menu, "LastResponse"));
                    }
                }
                if (ui == null) break;
                Console.WriteLine("tokens: " + string.Join(" ", Engine.FindAll<Player>().OrderBy(p => p.name)
                    .Select(p => p.name + "=" + (p.isOnFinalPos ? "home" : p.GetPositionIndex() == 0 ? "start" : p.GetPositionIndex().ToString()))));
                Console.WriteLine("shells: " + string.Join(" ", ui._spriteHolder
                    .Select(h => h.sprite == ui.bottomCowrySprite ? "0" : h.sprite == ui.topCowrySprite ? "1" : "-")));
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>The Facebook example menus in the scene; their buttons are GUI labels, not objects.</summary>
    static System.Collections.Generic.List<MonoBehaviour> FacebookMenus()
    {
        return Engine.FindAll<MonoBehaviour>().Where(m => Scenes.FacebookMenus.Contains(m.GetType())).ToList();
    }

    static string Property(object menu, string name)
    {
        return ((string)menu.GetType().GetProperty(name).GetValue(menu) ?? "-").Replace("\n", " ");
    }
}
