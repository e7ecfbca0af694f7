// What the tests share: a fresh engine with the example's scenes, the typed commands, and a few moves.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected static void Open(string lang = "en_US.UTF-8", Action prefs = null)
    {
        Environment.SetEnvironmentVariable("LANG", lang);
        Host.Start(Scenes.All, null);
        prefs?.Invoke();
        Host.Load(0);
        Host.Frame();
    }

    // 타이틀을 연 뒤 값을 바꾸고(기본값이 먼저 쓰이므로) 시작 버튼으로 게임 씬까지 간다
    protected static void OpenGame(Action prefs = null, string lang = "en_US.UTF-8")
    {
        Open(lang);
        prefs?.Invoke();
        Run("click GameStart_" + (lang.StartsWith("ko") ? "ko" : "en"));
        Run("frames 70");
    }

    protected static void Run(string line)
    {
        Program.Run(line);
    }

    // 비활성도 포함해 이름으로 찾는다
    protected static GameObject Find(string name)
    {
        return Host.Objects.First(o => o.name == name);
    }

    protected static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    protected static string Text(string name)
    {
        return Get<TextMeshProUGUI>(name).text;
    }

    protected static Transform Player { get { return Find("Player").transform; } }

    /// <summary>
    /// Charges just enough to reach the next stone, and waits until the landing scores.
    /// </summary>
    protected static void Hop()
    {
        float gap = Player.position.x - Program.StonesAhead()[0];
        float mass = Get<Rigidbody2D>("Player").mass;
        int frames = Enumerable.Range(0, 27).OrderBy(n => Math.Abs(Reach((200 + 8 * n) * 0.02f / mass) - gap)).First();
        string before = Text("Distance");
        Run("touch " + frames);
        FramesUntil(() => Text("Distance") != before, 90);
    }

    // 조건이 설 때까지, 많아야 그만큼의 프레임을 돌린다
    protected static void FramesUntil(Func<bool> done, int most)
    {
        for (int i = 0; i < most && !done(); i++)
        {
            Host.Frame();
        }
    }

    // 같은 높이로 돌아올 때까지의 거리, 엔진과 같은 방식으로 센다
    private static float Reach(float speed)
    {
        float x = 0;
        float y = 0;
        float up = speed;
        do
        {
            up -= 9.81f / 60;
            y += up / 60;
            x += speed / 60;
        }
        while (y > 0);
        return x;
    }

    // 물에 빠질 때까지 살짝씩 뛴다
    protected static void Die()
    {
        while (!Get<PlayerController>("Player").gameOver)
        {
            Run("touch 1");
            FramesUntil(() => Get<PlayerController>("Player").gameOver, 90);
        }
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("exception"));
    }
}
