// Small parts (J19 to J21): the debug helpers, the press handler and the Spine flip clip for Timeline.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class PartsTests : Play
{
    [Fact]
    public void RayTestFindsGroundAndTestCodeShowsThePlayersX()
    {
        OpenGame();
        // The mask covers only the stones' layer. At y -3.7 the ray hits ground and logs; at -3 it
        // logs nothing.
        RayTest ray = new GameObject("RayTest", typeof(RayTest)).GetComponent<RayTest>();
        ray.mask = 1 << Find("Stone(Clone)").layer;
        ray.transform.position = new Vector3(7.2f, -3.7f, 0);
        Run("frames 1");
        Assert.Equal("바닥 충돌", Host.Log[Host.Log.Count - 1]);
        int lines = Host.Log.Count;
        ray.transform.position = new Vector3(7.2f, -3, 0);
        Run("frames 1");
        Assert.Equal(lines, Host.Log.Count);

        GameObject shown = new GameObject("TestCode", typeof(TestCode), typeof(Text));
        shown.GetComponent<TestCode>().player = Player;
        shown.GetComponent<TestCode>().text = shown.GetComponent<Text>();
        Run("frames 1");
        // Shows the player's x using the default float formatting.
        Assert.Equal(Player.position.x.ToString(), shown.GetComponent<Text>().text);
    }

    [Fact]
    public void PressHandlerRaisesOnPressBeforeTheClick()
    {
        Open();
        GameObject button = new GameObject("Press", typeof(Button), typeof(PressHandler));
        List<string> heard = new List<string>();
        button.GetComponent<PressHandler>().OnPress.AddListener(() => heard.Add("press"));
        button.GetComponent<Button>().onClick.AddListener(() => heard.Add("click"));
        Run("click Press");
        // OnPress listeners must run before the button's onClick listeners.
        Assert.Equal(new[] { "press", "click" }, heard);
    }

    [Fact]
    public void FlipClipMakesAPlayableWithTheTemplatesFlips()
    {
        SpineSkeletonFlipClip clip = new SpineSkeletonFlipClip();
        clip.template.flipX = true;
        SpineSkeletonFlipBehaviour behaviour = ((ScriptPlayable<SpineSkeletonFlipBehaviour>)clip.CreatePlayable(new PlayableGraph(), null)).GetBehaviour();
        Assert.True(behaviour.flipX);
        Assert.False(behaviour.flipY);
        // The behaviour comes from the template's settings but is a separate object, so changing
        // it leaves the clip's template alone.
        Assert.NotSame(clip.template, behaviour);
        Assert.Equal(ClipCaps.None, clip.clipCaps);
    }
}
