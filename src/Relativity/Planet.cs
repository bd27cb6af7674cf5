/*
 * A fixed world object held by a side (ownerGod, -1 when free), with docked and attacking ships
 * threaded through the same NextDocked and PreviousDocked fields of Ship, so a ship must be on
 * only one of these lists at a time. Update keeps docked ships at the planet and, while attackers
 * wait, every BATTLE_STEP_TIME seconds takes the head attacker out to fight: docked defenders
 * absorb its strength first, the rest comes off the population, and an emptied population hands
 * the planet to the attacker or frees it. SetOwner and SetFree keep the gods' planet lists in step
 * with ownerGod. Loading reads fields and both ship lists in the order saving writes them, and
 * FixLinks resolves references afterwards.
 */
using System;
using System.IO;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Relativity
{
    public class Planet : Object
    {
        public const float BATTLE_STEP_TIME = 2.0f;

        protected float battleTimer;

        public Planet()
        {
            this.type = ObjectType.Planet;
            this.objectFlags |= Object.Flag_LookAt;
            this.ownerGod = -1;
            this.isFixed = true;
            this.radius = 5.0f;
            this.mass = 5.0f;
            this.habitableLevel = 0;
            this.planetStar = new ObjectLink(null);
            this.playerPlanet = null;
            this.dockedListHead = null;
            this.attackListHead = null;
            this.battleTimer = BATTLE_STEP_TIME;
        }

        public void AddAttackShip(Ship s)
        {
            // The timer is reset only when the list was empty, so ships joining a running battle
            // do not push back the next step.
            if (this.attackListHead == null)
            {
                this.battleTimer = BATTLE_STEP_TIME;
            }
            // attackers are linked like docked ships
            this.attackListHead = LinkShip(this.attackListHead, s);

            // God 0 is the side SetPlayerPlanet assigns, so only that side hears the under-attack
            // voice.
            if (this.ownerGod == 0)
            {
                RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_UNDERATTACK);
            }
        }

        public void AddDockedShip(Ship s)
        {
            // The ship gets its back-link and the planet's position; it must not already be on
            // another list, since LinkShip overwrites its links.
            s.DockedWith = this;
            s.Position = this.position;
            this.dockedListHead = LinkShip(this.dockedListHead, s);
        }

        // puts s at the head of a list of ships, gives the new head
        protected static Ship LinkShip(Ship head, Ship s)
        {
            // Head insert: linking C onto A<->B gives C<->A<->B and returns C.
            s.PreviousDocked = null;
            s.NextDocked = head;
            if (head != null)
            {
                head.PreviousDocked = s;
            }
            return s;
        }

        // takes s out of a list of ships, gives the list's head
        protected static Ship UnlinkShip(Ship head, Ship s)
        {
            // The head has no previous ship to patch, so the head itself moves on; the ship's own
            // links are cleared so it can be linked again.
            if (head == s)
            {
                head = s.NextDocked;
            }
            if (s.PreviousDocked != null)
            {
                s.PreviousDocked.NextDocked = s.NextDocked;
            }
            if (s.NextDocked != null)
            {
                s.NextDocked.PreviousDocked = s.PreviousDocked;
            }
            s.NextDocked = null;
            s.PreviousDocked = null;
            return head;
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
            set { this.habitableLevel = value; }
        }

        protected ObjectLink planetStar;
        public ObjectLink PlanetStar
        {
            get { return this.planetStar; }
            set { this.planetStar = value; }
        }

        // a free planet shows how hard it is to live on: the harder, the darker
        public override Color GetMapColor()
        {
            if (this.ownerGod >= 0)
            {
                return base.GetMapColor();
            }
            // Level 0 gives 230, level 1 gives 180, level 2 gives 130.
            int shade = 230 - 50 * this.habitableLevel;
            return new Color(shade, shade, shade, 255);
        }

        protected PlayerPlanet playerPlanet;
        public PlayerPlanet PlayerPlanet
        {
            get { return this.playerPlanet; }
        }

        public void RemovedLastDefender()
        {
            // nothing stands between the attackers and the people now
            this.battleTimer = BATTLE_STEP_TIME;
            if (this.ownerGod == 0)
            {
                RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_UNDERATTACK);
            }
        }

        public void RemoveDockedShip(Ship s)
        {
            this.dockedListHead = UnlinkShip(this.dockedListHead, s);
            s.DockedWith = null;
        }

        public override void SaveObjectData(StreamWriter sw)
        {
            base.SaveObjectData(sw);

            // Written order: habitable level, star index, battle timer, a flag for whether a
            // PlayerPlanet follows, its data, then the docked and attack lists; LoadObjectData
            // reads the same order.
            RelativityGame.Write(sw, this.habitableLevel);
            // The star is stored by index and turned back into a reference in FixLinks, once every
            // object exists.
            RelativityGame.Write(sw, this.planetStar.Index);
            RelativityGame.Write(sw, this.battleTimer);
            RelativityGame.Write(sw, this.playerPlanet != null);
            if (this.playerPlanet != null)
            {
                this.playerPlanet.SaveData(sw);
            }
            SaveShipList(sw, this.dockedListHead);
            SaveShipList(sw, this.attackListHead);
        }

        // docked and attacking ships are off the galaxy's list, so they are saved with their planet
        protected static void SaveShipList(StreamWriter sw, Ship head)
        {
            // The count goes first so the loader knows how many ships to read; ships follow from
            // head to tail.
            int count = 0;
            Ship s;
            for (s = head; s != null; s = s.NextDocked)
            {
                count++;
            }
            RelativityGame.Write(sw, count);
            for (s = head; s != null; s = s.NextDocked)
            {
                s.SaveObjectData(sw);
            }
        }

        protected static Ship LoadShipList(StreamReader sr)
        {
            int count = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            Ship[] ships = new Ship[count];
            int i;
            for (i = 0; i < count; i++)
            {
                ships[i] = new Ship();
                ships[i].LoadObjectData(sr);
            }
            Ship head = null;
            // Linking from last to first with the head insert rebuilds the saved order: A, B, C
            // link as C, then B, then A, giving A<->B<->C.
            for (i = count - 1; i >= 0; i--)
            {
                head = LinkShip(head, ships[i]);
            }
            return head;
        }

        public override void LoadObjectData(StreamReader sr)
        {
            base.LoadObjectData(sr);

            this.habitableLevel = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.planetStar.Index = Convert.ToInt32(sr.ReadLine(), CultureInfo.InvariantCulture);
            this.battleTimer = (float)Convert.ToDouble(sr.ReadLine(), CultureInfo.InvariantCulture);
            if (Convert.ToBoolean(sr.ReadLine(), CultureInfo.InvariantCulture))
            {
                // A PlayerPlanet is made only when the flag says one was saved; otherwise it stays
                // null from the constructor.
                this.playerPlanet = new PlayerPlanet(this);
                this.playerPlanet.LoadData(sr);
            }
            this.dockedListHead = LoadShipList(sr);
            // Docked ships get their DockedWith back-link here; attackers are not given one.
            for (Ship s = this.dockedListHead; s != null; s = s.NextDocked)
            {
                s.DockedWith = this;
            }
            this.attackListHead = LoadShipList(sr);
        }

        public override void FixLinks()
        {
            base.FixLinks();

            // Each ship in both lists gets FixLinks through the planet.
            this.planetStar.FixLink();
            Ship s;
            for (s = this.dockedListHead; s != null; s = s.NextDocked)
            {
                s.FixLinks();
            }
            for (s = this.attackListHead; s != null; s = s.NextDocked)
            {
                s.FixLinks();
            }
        }

        public void SetPlayerPlanet()
        {
            SetOwner(0);
        }

        public void SetSquishianPlanet()
        {
            // The Squishian side is told of the capture after SetOwner has added the planet to its
            // list.
            SetOwner(1);
            ((Squishian)RelativityGame.Gods[1]).PlanetTaken(this);
        }

        protected void SetOwner(int god)
        {
            // The old owner lets go first, so the planet sits on one god's list; a new
            // PlayerPlanet replaces the old one, which is why PopulationGone sets the population
            // after this.
            if (this.ownerGod >= 0)
            {
                RelativityGame.Gods[this.ownerGod].RemovePlanet(this);
            }
            this.ownerGod = god;
            this.playerPlanet = new PlayerPlanet(this);
            RelativityGame.Gods[god].AddPlanet(this);
        }

        protected void SetFree()
        {
            // Needs a current owner: ownerGod must be 0 or more to index Gods.
            RelativityGame.Gods[this.ownerGod].RemovePlanet(this);
            this.ownerGod = -1;
            this.playerPlanet = null;
        }

        public override void Update(Object objectListHead, GameTime gameTime)
        {
            base.Update(objectListHead, gameTime);

            float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // docked ships sit on the planet
            Ship docked = this.dockedListHead;
            while (docked != null)
            {
                // The next ship is read first because RemoveDockedShip clears the current ship's
                // links.
                Ship nextDocked = docked.NextDocked;
                if (docked.bShipDestroyed)
                {
                    // a wave ship goes off from where it is docked
                    RemoveDockedShip(docked);
                }
                else
                {
                    docked.Position = this.position;
                    docked.CheckForAutoPilotLaunch();
                }
                docked = nextDocked;
            }

            if (this.playerPlanet != null)
            {
                this.playerPlanet.Update(elapsedSecs);
                // A planet held by god 1 also gets a per-planet update from the Squishian side.
                if (this.ownerGod == 1)
                {
                    ((Squishian)RelativityGame.Gods[1]).UpdatePlanet(this, elapsedSecs);
                }
            }

            if (this.attackListHead != null)
            {
                // The planet's 2D position is compared with the camera target's X and Z;
                // NearestBattle keeps the smallest distance found.
                Vector2 lookAt = new Vector2(RelativityGame.Camera.CameraLookAt.X, RelativityGame.Camera.CameraLookAt.Z);
                float battleDistance = (this.position - lookAt).Length();
                if (battleDistance < RelativityGame.SoundManager.NearestBattle)
                {
                    RelativityGame.SoundManager.NearestBattle = battleDistance;
                }

                // Next(0, 4) gives 0..3, so a rising particle is added on about one frame in four.
                if (RelativityGame.GeneralRandom.Next(0, 4) == 0)
                {
                    RelativityGame.ExplosionParticles.AddParticle(RandomPointOnCircle(), new Vector3(0.0f, 2.0f, 0.0f));
                }

                // At 60 frames a second, the 2-second timer drops below zero after 120 frames and
                // one attacker fights; one attacker per step.
                this.battleTimer -= elapsedSecs;
                if (this.battleTimer < 0)
                {
                    this.battleTimer = BATTLE_STEP_TIME;
                    Ship attacker = this.attackListHead;
                    // The attacker comes off the list before it fights, and Battle does not put it
                    // back.
                    this.attackListHead = UnlinkShip(this.attackListHead, attacker);
                    Battle(attacker);
                }
            }
        }

        protected void Battle(Ship attacker)
        {
            // A free planet has no population to fight for, so the attacker is used up with no
            // effect.
            if (this.ownerGod < 0)
            {
                return;
            }
            // With strength 10, defenders scoring 4 and 3 are destroyed, leaving 3; a next
            // defender scoring 5 survives and brings strength to 0.
            float strength = attacker.GetMaxPopulationToTakeOut();
            if (attacker.OwnerGod == this.ownerGod)
            {
                // the planet fell to the attackers' side before this one fought
                this.playerPlanet.Population += strength;
                return;
            }

            // the docked ships defend first
            Ship defender = this.dockedListHead;
            while (defender != null && strength > 0)
            {
                Ship nextDefender = defender.NextDocked;
                float defence = defender.GetShipCombatScore();
                if (defence >= strength)
                {
                    strength = 0;
                }
                else
                {
                    strength -= defence;
                    RemoveDockedShip(defender);
                    defender.Destroy(true);
                }
                defender = nextDefender;
            }

            if (strength <= 0)
            {
                return;
            }

            // Population 5 hit by strength 8 becomes -3: the popup shows 5 to 0 and PopulationGone
            // gets 3 attackers left.
            float before = this.playerPlanet.Population;
            this.playerPlanet.Population -= strength;
            float after = this.playerPlanet.Population;
            if (after < 0)
            {
                after = 0;
            }
            RelativityGame.MainScreen.AddPopup(new PopulationChangePopup(this, new Vector2(-20, -60), before, after, 1.5f));

            if (this.playerPlanet.Population <= 0)
            {
                PopulationGone(attacker.OwnerGod, -this.playerPlanet.Population);
            }
        }

        protected void PopulationGone(int attackerGod, float attackersLeft)
        {
            int oldOwner = this.ownerGod;

            RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_PLANETEXPLOSION, 0.4f);
            // Sixty particles burst from the planet's circle, rising at 4 units a second.
            for (int Cntr = 0; Cntr < 60; Cntr++)
            {
                RelativityGame.ExplosionParticles.AddParticle(RandomPointOnCircle(), new Vector3(0.0f, 4.0f, 0.0f));
            }

            // At least one surviving attacker is needed to take the planet; a surplus of 0.5
            // leaves it free.
            if (attackersLeft >= 1.0f)
            {
                if (attackerGod == 0)
                {
                    SetPlayerPlanet();
                }
                else
                {
                    SetSquishianPlanet();
                }
                this.playerPlanet.Population = attackersLeft;
            }
            else
            {
                SetFree();
            }

            // The voice depends on who lost the planet: god 0, or any other side.
            if (oldOwner == 0)
            {
                RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_SQUISHIANSTAKEN);
            }
            else
            {
                RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_SQUISHDESTROYED);
            }
        }

    }
}
