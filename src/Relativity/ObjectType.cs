/*
 * Integer codes naming each kind of world object, kept as constants for comparing type fields.
 */
namespace Relativity
{
    public static class ObjectType
    {
        public const int Debris = 5;
        public const int Planet = 1;
        public const int Ship = 4;
        public const int Star = 2;
        public const int Wormhole = 3;
        public const int SpaceTimeWave = 6;
        public const int BlackHole = 7;
    }
}
