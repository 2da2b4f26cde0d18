// A stand-in for the Unity engine's UI images and buttons.
// Written from what the game's scripts, the example and the tests call; not Unity's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;

        public Sprite sprite;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp(value, 0, 1); }
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke() => listeners.ForEach(call => call());
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
