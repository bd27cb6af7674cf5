using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Relativity
{
    public class Planet : Object
    {
        public void AddAttackShip(Ship s)
        {
            throw new NotImplementedException();
        }

        public void AddDockedShip(Ship s)
        {
            throw new NotImplementedException();
        }

        protected Ship attackListHead;
        public Ship AttackListHead
        {
            get { return this.attackListHead; }
        }

        protected Ship dockedListHead;
        public Ship DockedListHead
        {
            get { return this.dockedListHead; }
        }

        protected int habitableLevel;
        public int HabitableLevel
        {
            get { return this.habitableLevel; }
        }

        protected ObjectLink planetStar;
        public ObjectLink PlanetStar
        {
            get { return this.planetStar; }
        }

        protected PlayerPlanet playerPlanet;
        public PlayerPlanet PlayerPlanet
        {
            get { return this.playerPlanet; }
        }

        public void RemovedLastDefender()
        {
            throw new NotImplementedException();
        }

        public void RemoveDockedShip(Ship s)
        {
            throw new NotImplementedException();
        }

        public void SetPlayerPlanet()
        {
            throw new NotImplementedException();
        }

        public void SetSquishianPlanet()
        {
            throw new NotImplementedException();
        }

    }
}
