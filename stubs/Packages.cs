// Plain stand-ins for the packages the scripts use and no registry serves: DOTween (DG.Tweening),
// Spine's runtime (Spine, Spine.Unity; no animation data, nothing drawn), Google Mobile Ads
// (GoogleMobileAds.Api; an ad service that prints each ad it shows, hides, closes, rewards or fails)
// and the Android toast plug-in (waqashaxhmi.AndroidNativePlugin; prints the toast's text).
// 패키지 대용: 트윈, 스파인, 광고, 토스트.
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityHost;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Image target;
        internal float endValue;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTweenModuleUI
    {
        /// <summary>
        /// DOFade only records the image and the end value, and it ignores the duration. Nothing
        /// changes until Play is called. DOTween differs: under its default auto-play a new tween
        /// starts by itself and fades over the given time.
        /// </summary>
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener { target = target, endValue = endValue };
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // 시간 없이 끝 값을 바로 주고 완료를 알린다
        public static T Play<T>(this T t) where T : Tween
        {
            UnityEngine.Color color = t.target.color;
            color.a = t.endValue;
            t.target.color = color;
            t.onComplete?.Invoke();
            return t;
        }
    }
}

namespace Spine
{
    [Serializable]
    public class Skeleton
    {
        internal string skin;

        public void SetSkin(string skinName)
        {
            skin = skinName;
        }

        /// <summary>
        /// This stub leaves the body empty. In Spine, this call puts every slot back to the
        /// skeleton's setup pose.
        /// </summary>
        public void SetSlotsToSetupPose()
        {
        }
    }

    public class TrackEntry
    {
        internal string name;
        internal bool loop;
        internal int frame;
    }

    /// <summary>
    /// Track 0 only: a non-looping animation ends at the next frame and the queued one takes over.
    /// </summary>
    [Serializable]
    public class AnimationState
    {
        [NonSerialized] internal TrackEntry current;
        [NonSerialized] private readonly Queue<TrackEntry> queued = new Queue<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            queued.Clear();
            return current = new TrackEntry { name = animationName, loop = loop, frame = Host.frame };
        }

        /// <summary>
        /// Both the delay and the track index are ignored here. In Spine, the delay shifts when the
        /// queued animation starts.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry { name = animationName, loop = loop };
            queued.Enqueue(entry);
            return entry;
        }

        internal void Advance()
        {
            if (current != null && !current.loop && Host.frame > current.frame && queued.Count > 0)
            {
                current = queued.Dequeue();
                current.frame = Host.frame;
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public Skeleton skeleton = new Skeleton();

        public Skeleton Skeleton { get { return skeleton; } }
        public AnimationState AnimationState { get; } = new AnimationState();
        public string AnimationName { get { return AnimationState.current?.name; } }

        private void Update()
        {
            AnimationState.Advance();
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public const int FullWidth = -1;
        internal readonly string label;

        public AdSize(int width, int height)
        {
            label = (width == FullWidth ? "full" : width.ToString()) + "x" + height;
        }
    }

    public enum AdPosition
    {
        Top
    }

    /// <summary>
    /// The ad service: it has an ad unless a test's own call set Host.adsAvailable off.
    /// </summary>
    internal static class AdService
    {
        internal static bool Load(string ad, object sender, EventHandler<EventArgs> failed)
        {
            if (Host.adsAvailable)
            {
                return true;
            }
            Raise(ad + " failed to load", failed, sender);
            return false;
        }

        internal static void Raise(string line, EventHandler<EventArgs> handler, object sender)
        {
            Host.Print("ad: " + line);
            handler?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class BannerView
    {
        private readonly string label;

        public event EventHandler<EventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            label = "banner " + adSize.label;
        }

        public void LoadAd(AdRequest request)
        {
            AdService.Load(label, this, OnAdFailedToLoad);
        }
        public void Show()
        {
            Host.Print("ad: " + label + " shown");
        }
        public void Hide()
        {
            Host.Print("ad: " + label + " hidden");
        }
    }

    public class InterstitialAd
    {
        private bool loaded;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId)
        {
        }

        // 파괴된 광고는 더 불러오지 않는다
        public void LoadAd(AdRequest request)
        {
            loaded = !destroyed && AdService.Load("interstitial", this, OnAdFailedToLoad);
        }

        // 불러온 광고는 열리자마자 닫힌다
        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                AdService.Raise("interstitial shown", OnAdOpening, this);
                AdService.Raise("interstitial closed", OnAdClosed, this);
            }
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        /// <summary>
        /// This stub uses plain EventArgs here. In Google Mobile Ads, the reward event passes a
        /// Reward that carries the amount and the type.
        /// </summary>
        public event EventHandler<EventArgs> OnAdRewarded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        internal static void Reset()
        {
            instance = null;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = AdService.Load("rewarded video", this, OnAdFailedToLoad);
        }
        public bool IsLoaded()
        {
            return loaded;
        }

        // 끝까지 본 것으로 치고 보상한 뒤 닫는다
        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                AdService.Raise("rewarded video shown", OnAdOpening, this);
                AdService.Raise("rewarded video rewarded", OnAdRewarded, this);
                AdService.Raise("rewarded video closed", OnAdClosed, this);
            }
        }
    }
}

namespace waqashaxhmi.AndroidNativePlugin
{
    public enum AN_ToastStyle
    {
        Short
    }

    public class AndroidNativePluginLibrary
    {
        public static AndroidNativePluginLibrary Instance { get; } = new AndroidNativePluginLibrary();

        public void ShowToast(string text, AN_ToastStyle style)
        {
            Host.Print("toast: " + text);
        }
    }
}
