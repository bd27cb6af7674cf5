namespace Relativity
{
    /// <summary>
    /// Manages pointers between objects. This is so that objects can live in a list which can be saved/loaded,
    /// and despite the object's real index in the list changing while playing, the pointers can still be used transparently
    /// by the engine. Also, not crashing every time you save/load the game.
    /// Note: The main reason for this was that it makes the file format easy to define :) and one doesn't have to worry too
    /// much about the files/disc/memory anymore :>
    /// </summary>
    public class ObjectLink
    {
        private Object theObject;
        /// <summary>
        /// Object linked to. Do not change this, only reference indexes to instances of ObjectLink. Use FixLink when done to make sure
        /// the pointers are up to date though.
        /// </summary>
        public Object Object
        {
            get { return theObject; }
        }

        private int index;
        /// <summary>
        /// Index of the object it's linked to. 
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }


        public ObjectLink(Object obj)
        {
            theObject = obj;
            // Index 0 is the "no object" value: a null link keeps index 0 and FixLink turns 0 back
            // into null, so empty links survive a save and load.
            if (obj == null) index = 0;
            else   index = obj.ObjIndex;
        }

        /// <summary>
        /// Each As... accessor checks Type before casting, so a link to another kind of object
        /// gives null instead of throwing.
        /// </summary>
        public Planet AsPlanet()
        {
            if (theObject == null) return null;
            if (theObject.Type != ObjectType.Planet) return null;
            return (Planet)theObject;
        }

        public Wormhole AsWormhole()
        {
            if (theObject == null) return null;
            if (theObject.Type != ObjectType.Wormhole) return null;
            return (Wormhole)theObject;
        }


        public Debris AsDebris()
        {
            if (theObject == null) return null;
            if (theObject.Type != ObjectType.Debris) return null;
            return (Debris)theObject;
        }

        public Ship AsShip()
        {
            if (theObject == null || theObject.Type!=ObjectType.Ship) return null;
            return (Ship)theObject;
        }
        public Star AsStar()
        {
            if (theObject == null || theObject.Type != ObjectType.Star) return null;
            return (Star)theObject;
        }
        /// <summary>
        /// Update the pointer to where they should be right now according to the index
        /// </summary>
        public void FixLink()
        {
            // After loading, only Index has been restored. This re-resolves the object from it,
            // and index 0 never reaches FindObject.
            if (index == 0) theObject = null;
            else
                theObject = RelativityGame.TheGame.FindObject(index);
        }
    }
}
