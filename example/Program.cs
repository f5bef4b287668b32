// The start: the host's part of the Unity player. It builds the scene, runs frames and turns one
// host event a line from standard input into what the player, the editor's wiring or the game's
// server would do. Every result comes from src/.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.AppIntegration;
using MelriLor.PCubed.Services;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Fixed step handed to every Host.RunFrame call, one thirtieth of a second, so "frame 30"
    /// covers one second of game time.
    /// </summary>
    private const float FrameTime = 1f / 30f;

    public static void Main()
    {
        // Set before Scene.Build, so the online status already holds when the built scene is
        // activated at the end of Build; the "network" command can change it later.
        NetworkState.CurrentState = NetworkState.Status.Online;
        Scene.Build();
        Console.WriteLine("ready: frame [n] | touch began|moved|stationary|ended X Y [pressure] | release | send OBJECT METHOD [ARG] | gui LABEL | network online|offline | message MINUTES SECONDS | bundle URL VERSION CRC | upgrade | show [OBJECT] | quit");

        string line;
        // The loop ends at end of input, when ReadLine gives null, or on "quit"; lines with no
        // words are skipped.
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries drops the gaps left by repeated spaces, so "frame   3" splits
            // into just "frame" and "3".
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            // A bad number, an unknown enum name or a missing word throws inside Run; it is
            // printed here and the next line is still read.
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public static void Run(string[] words)
    {
        // Looked up on every command, although only "message" and "bundle" use it.
        SpecialEnemyMessageHandler handler = UnityEngine.Object.FindObjectOfType<SpecialEnemyMessageHandler>();
        switch (words[0])
        {
            case "frame":
                // With no count, one frame runs.
                int frames = words.Length > 1 ? int.Parse(words[1]) : 1;
                for (int i = 0; i < frames; i++)
                {
                    Host.RunFrame(FrameTime);
                }
                break;
            case "touch":
                // Case is ignored, so "Began" and "began" give the same phase.
                TouchPhase phase = Enum.Parse<TouchPhase>(words[1], true);
                // Pressure is 0 when omitted; maximumPossiblePressure is fixed at 1, so a pressure
                // of 0.5 reads as half of full.
                float pressure = words.Length > 4 ? Number(words[4]) : 0f;
                // Exactly one touch is set, then one frame runs with it.
                Host.SetTouches(new Touch { phase = phase, position = new Vector2(Number(words[2]), Number(words[3])), pressure = pressure, maximumPossiblePressure = 1f });
                Host.RunFrame(FrameTime);
                break;
            case "release":
                // An empty touch set followed by a frame is how lifting the finger is reported.
                Host.SetTouches();
                Host.RunFrame(FrameTime);
                break;
            case "send":
                // Every word after the method name is rejoined with single spaces into one string
                // argument, so "send Dog Bark twice now" passes "twice now"; with no such words
                // the argument is null.
                Find(words[1]).SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "gui":
                // The label may hold spaces, so all words after "gui" are rejoined; the frame then
                // runs with that button marked pressed, and the GUI labels are printed one per
                // line.
                Host.PressedButton = string.Join(" ", words.Skip(1));
                Host.RunFrame(FrameTime);
                Console.WriteLine(string.Join(Environment.NewLine, Host.GuiLabels));
                break;
            case "network":
                // Any word other than "online" sets Offline.
                NetworkState.CurrentState = words[1] == "online" ? NetworkState.Status.Online : NetworkState.Status.Offline;
                break;
            case "message":
                // Expiry is the current Unix time in milliseconds plus the SECONDS word times
                // 1000, so "message 2 30" expires 30,000 ms from now and stores 2 under
                // frequency_timer.
                Message message = new Message { ExpiryTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + (long)(Number(words[2]) * 1000) };
                message.Data["frequency_timer"] = Number(words[1]);
                // ProcessMessage runs as a coroutine on the handler, so any waits inside it only
                // advance as later frames run.
                handler.StartCoroutine(handler.ProcessMessage(message));
                break;
            case "bundle":
                // Whatever URL is typed, the payload's bundle wraps Scene.GuestMonsterTemplate;
                // version and CRC are parsed as int and uint.
                handler.ProcessAssetBundle(new RemoteConfigResource
                {
                    PayloadDescription = new RemoteConfigResource.Description { URL = words[1], Version = int.Parse(words[2]), CRC = uint.Parse(words[3]) },
                    Payload = new WWW(words[1], new AssetBundle(Scene.GuestMonsterTemplate))
                });
                break;
            case "upgrade":
                // A new Request object is passed straight into the upgrade handler's error path.
                UnityEngine.Object.FindObjectOfType<ForceUpgradeHandler>().HandleUpgradeError(new Request());
                break;
            case "show":
                // With no name the dump starts at the object called "Scene", the root that
                // Scene.Build creates.
                Console.Write(Show(words.Length > 1 ? Find(words[1]) : GameObject.Find("Scene"), 0));
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Builds the dump depth first: one line per object, indented two spaces per level, then the
    /// same for each child in child order.
    /// </summary>
    public static string Show(GameObject go, int depth)
    {
        StringBuilder text = new StringBuilder();
        // activeSelf reflects only the object's own flag, so a child under an inactive parent is
        // not marked "[off]".
        text.Append(new string(' ', depth * 2)).Append(go.name).Append(go.activeSelf ? "" : " [off]");
        foreach (Component c in go.GetComponents<Component>())
        {
            // Only these component types add text to the line; any other component is passed over.
            switch (c)
            {
                case Text t:
                    text.AppendFormat(" text=\"{0}\"", t.text);
                    break;
                case Image i:
                    // An override sprite's name wins over the base sprite's, and fill prints with
                    // at most two decimals, so 0.333 prints as 0.33.
                    text.AppendFormat(" image={0} colour={1} fill={2:0.##}", i.overrideSprite != null ? i.overrideSprite.name : i.sprite != null ? i.sprite.name : "none", i.color, i.fillAmount);
                    break;
                case Animator a:
                    text.AppendFormat(" animator={0}", a.State ?? "-");
                    break;
                case Animation a:
                    text.AppendFormat(" animation={0}", a.Playing ?? "-");
                    break;
                case SpriteRenderer r:
                    text.AppendFormat(" renderer={0}", r.enabled ? "on" : "off");
                    break;
                case AudioSource s:
                    text.AppendFormat(" audio={0}{1}", s.clip != null ? s.clip.name : "none", s.isPlaying ? " playing" : "");
                    break;
            }
        }
        text.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            text.Append(Show(go.transform.GetChild(i).gameObject, depth + 1));
        }
        return text.ToString();
    }

    private static GameObject Find(string name)
    {
        // A missing object throws instead of returning null, so the command fails with a message
        // naming it.
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            throw new ArgumentException("no object " + name);
        }
        return go;
    }

    private static float Number(string text)
    {
        // Invariant culture makes "0.5" parse the same way on any machine locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
