/*
 * Associates each gamepad input with a keyboard key, including both directions of each thumbstick
 * axis. Add replaces any earlier binding for that input, and Get returns the bound key. Calling
 * Get for an input that was never added throws KeyNotFoundException from the dictionary indexer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    public enum GamePadKeys
    {
        Start,
        Back,
        A,
        B,
        X,
        Y,
        Up,
        Down,
        Left,
        Right,
        LeftTrigger,
        RightTrigger,
        LeftShoulder,
        RightShoulder,
        ThumbstickLeftXMin,
        ThumbstickLeftXMax,
        ThumbstickLeftYMin,
        ThumbstickLeftYMax,
        ThumbstickRightXMin,
        ThumbstickRightXMax,
        ThumbstickRightYMin,
        ThumbstickRightYMax,
    }

    class Keymap
    {
        Dictionary<GamePadKeys, List<Keys>> bindings;


        public Keymap()
        {
            bindings = new Dictionary<GamePadKeys, List<Keys>>();
        }

        public void Add(GamePadKeys gk, Keys k)
        {
            List<Keys> toAdd = new List<Keys>();
            toAdd.Add(k);
            // Replacing the entry rather than appending to it keeps every list at exactly one key,
            // which is what Get reads.
            if (bindings.ContainsKey(gk)) { bindings.Remove(gk); bindings.Add(gk, toAdd); return; }
            bindings.Add(gk, toAdd);
        }

        public Keys Get(GamePadKeys gk)
        {
            return bindings[gk][0]; // [0] as only a single value is supported
        }
    }

}
