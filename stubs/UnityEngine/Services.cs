// Stand-ins for the ad service (UnityEngine.Monetization, UnityEngine.Advertisements) and the analytics
// service (UnityEngine.Analytics), which can't be reached here: ready once initialized, an ad shown plays
// to its end, the banner keeps its state, and each analytics event is recorded for the host to print.
using System;
using System.Collections.Generic;

namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Skipped, Failed }

    public class PlacementContent { }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(Action<ShowResult> callback) { callback?.Invoke(ShowResult.Finished); }
    }

    public static class Monetization
    {
        static bool initialized;
        internal static void reset() { initialized = false; }
        public static void Initialize(string gameId, bool testMode) { initialized = true; }
        public static bool IsReady(string placementId) => initialized;
        public static PlacementContent GetPlacementContent(string placementId) => initialized ? new ShowAdPlacementContent() : null;
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialized;
        internal static void reset() { initialized = false; Banner.Hide(); }
        public static void Initialize(string gameId, bool testMode) { initialized = true; }
        public static bool IsReady(string placementId) => initialized;

        public static class Banner
        {
            public static bool shown { get; private set; }
            public static void Show() { shown = true; }
            public static void Show(string placementId) { shown = true; }
            public static void Hide(bool destroy = false) { shown = false; }
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void CustomEvent(string customEventName) => CustomEvent(customEventName, new Dictionary<string, object>());

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted and stored, unlike Unity, which returns false for a parameter the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
