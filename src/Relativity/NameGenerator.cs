/*
 * Builds a ship name by joining, with a space, one random word from each of two 16-word lists,
 * giving 256 possible names. The caller's Random decides the pick.
 */
using System;

namespace Relativity
{
    // ship names: a word of quality and a word of space
    public class NameGenerator
    {
        protected static string[] firsts = new string[]
        {
            "Swift", "Bright", "Lucky", "Brave", "Silent", "Distant", "Golden", "Restless",
            "Curious", "Steady", "Wandering", "Bold", "Quiet", "Red", "Blue", "Patient"
        };

        protected static string[] seconds = new string[]
        {
            "Photon", "Comet", "Horizon", "Nebula", "Pulsar", "Quasar", "Meteor", "Voyager",
            "Lightcone", "Tachyon", "Nova", "Orbit", "Eclipse", "Aurora", "Zenith", "Graviton"
        };

        public string CreateShipName(Random r)
        {
            return firsts[r.Next(0, firsts.Length)] + " " + seconds[r.Next(0, seconds.Length)];
        }
    }
}
