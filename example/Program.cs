// The start, in place of Unity starting the app: builds the scenes, loads scene 0 and reads typed commands
// (frames N, touch N, click NAME, back, show, quit) from standard input. 시작: 명령을 한 줄씩 읽는다.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

public static class Program
{
    /// <summary>
    /// Runs one frame of scene 0 before reading any command, then passes each line to Run; prefs
    /// are written once, after the loop ends for any reason.
    /// </summary>
    public static void Main()
    {
        // PlayerPrefs 파일은 설정: JUMPGAME_PREFS, 없으면 사용자 폴더
        string prefs = Environment.GetEnvironmentVariable("JUMPGAME_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "jumpgame", "playerprefs.txt");
        Host.version = typeof(Program).Assembly.GetName().Version.ToString(3);
        Host.Start(Scenes.All, prefs);
        Host.Load(0);
        Host.Frame();
        string line;
        // The loop ends when game code sets Host.quit, when input runs out and ReadLine gives
        // null, or on a line that reads quit once trimmed.
        while (!Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }
        // 유니티처럼 앱이 끝날 때(Quit, quit, 입력 끝) PlayerPrefs 를 쓴다
        PlayerPrefs.Save();
    }

    public static void Run(string line)
    {
        // A limit of 2 keeps spaces inside the argument: "click Main Camera" gives the name Main
        // Camera, and "touch  20" gives " 20", which is trimmed to 20 below.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        // A missing or non-numeric argument leaves count at 0, so frames runs no frames, while
        // touch still runs its lift frame.
        int.TryParse(argument, out int count);
        switch (words[0])
        {
            case "frames":
                Host.Frames(count);
                break;
            case "touch":
                Host.Touch(count);
                break;
            case "click":
                if (!Host.Click(argument))
                {
                    Console.WriteLine("no active UI object named " + argument);
                }
                break;
            case "back":
                Host.Back();
                break;
            case "show":
                Show();
                break;
            case "":
                break;
            default:
                Console.WriteLine("commands: frames N, touch N, click NAME, back, show, quit");
                break;
        }
    }

    private static void Show()
    {
        Console.WriteLine("scene " + Host.SceneIndex);
        Console.WriteLine("buttons: " + string.Join(", ", Host.Active<Button>().Select(b => b.name)));
        Console.WriteLine("toggles: " + string.Join(", ", Host.Active<Toggle>().Select(t => t.name + (t.isOn ? " on" : " off"))));
        Console.WriteLine("texts: " + string.Join(", ", Host.Active<Text>().Select(t => t.name + " " + t.text)
            .Concat(Host.Active<TextMeshProUGUI>().Select(t => t.name + " " + t.text))));
        // Only the game scene builds an object named Player, so this line is printed there alone.
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            Console.WriteLine("player: " + Number(player.transform.position.x) + ", " + Number(player.transform.position.y)
                + "; stones ahead: " + string.Join(", ", StonesAhead().Take(3).Select(Number)));
        }
        Console.WriteLine("playing: " + string.Join(", ", Host.Active<AudioSource>().Where(a => a.isPlaying).Select(Label)));
    }

    /// <summary>
    /// The x of the stones wholly left of the player's feet, nearest first.
    /// </summary>
    public static float[] StonesAhead()
    {
        // This needs objects named Player and Stones. A stone counts when its right edge, its
        // centre plus half the collider width, lies left of the player: a 1.2-wide stone at 6.0
        // ends at 6.6, below 7.2, so it is listed.
        float x = GameObject.Find("Player").transform.position.x;
        return GameObject.Find("Stones").GetComponent<StoneController>().GetStones
            .Where(s => s.transform.position.x + s.GetComponent<BoxCollider2D>().size.x / 2 < x)
            .Select(s => s.transform.position.x).ToArray();
    }

    private static string Label(AudioSource source)
    {
        AudioSource[] all = source.GetComponents<AudioSource>();
        // Several sources on one object are told apart by index, for example GameController[1] for
        // the second; a lone source shows just its name.
        string label = all.Length > 1 ? source.name + "[" + Array.IndexOf(all, source) + "]" : source.name;
        return source.mute ? label + " (muted)" : label;
    }

    private static string Number(float value)
    {
        // The invariant culture fixes the decimal point, so 7.2 prints as 7.20 on any locale.
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
